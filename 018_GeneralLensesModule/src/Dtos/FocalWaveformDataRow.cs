/*
 * One grid row pairing a row index and a focal power value with an integer time, all settable
 * after construction.
 */
namespace GeneralLensesModule.Dtos
{
    public class FocalWaveformDataRow
    {
        public FocalWaveformDataRow(int index, float focalPower, int time)
        {
            Index = index;
            FocalPower = focalPower;
            Time = time;
        }

        public int Index { get; set; }

        public float FocalPower { get; set; }

        public int Time { get; set; }
    }
}
