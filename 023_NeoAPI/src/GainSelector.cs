/*
 * Declares 29 gain selector members, valued 0 to 28 in declaration order.
 */
namespace NeoAPI
{
    public enum GainSelector
    {
        /// <summary>
        /// All is 0 and the default; Y, the last member, is 28.
        /// </summary>
        All, 
        AnalogAll, 
        AnalogBlue, 
        AnalogGreen, 
        AnalogRed, 
        AnalogTap1, 
        AnalogTap2, 
        AnalogU, 
        AnalogV, 
        AnalogY, 
        Blue, 
        DigitalAll, 
        DigitalBlue, 
        DigitalGreen, 
        DigitalRed, 
        DigitalTap1, 
        DigitalTap2, 
        DigitalU, 
        DigitalV, 
        DigitalY, 
        Green, 
        GreenBlue, 
        GreenRed, 
        Red, 
        Tap1, 
        Tap2, 
        U, 
        V, 
        Y, 
    }
}
