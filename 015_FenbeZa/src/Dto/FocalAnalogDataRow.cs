/*
 * Holds one analog-mode point: its index, focal power and input voltage. The setters let a grid or
 * chart edit it in place, and no value is range-checked.
 */
namespace FenbeZa.Dto
{

    /// <summary>
    /// Dto for save Data in Chart
    /// </summary>
    public class FocalAnalogDataRow
    {
        public FocalAnalogDataRow(int index, float focalPower, float voltage)
        {
            Index = index;
            FocalPower = focalPower;
            Voltage = voltage;
        }

        #region Implementation

        public int Index { get; set; }

        public float FocalPower { get; set; }

        public float Voltage { get; set; }

        #endregion
    }

}
