/*
 * One grid row pairing a row index and a focal power value with its voltage, all settable after
 * construction.
 */
namespace GeneralLensesModule.Dtos
{
    public class FocalAnalogDataRow
    {
        public FocalAnalogDataRow(int index, float focalPower, float voltage)
        {
            Index = index;
            FocalPower = focalPower;
            Voltage = voltage;
        }

        public int Index { get; set; }

        public float FocalPower { get; set; }

        public float Voltage { get; set; }
    }
}
