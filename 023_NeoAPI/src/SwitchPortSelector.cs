/*
 * PortN holds value N for each member, Port0 through Port5.
 */
namespace NeoAPI
{
    public enum SwitchPortSelector
    {
        Port0, 
        Port1, 
        Port2, 
        Port3, 
        Port4, 
        Port5, 
    }
}
