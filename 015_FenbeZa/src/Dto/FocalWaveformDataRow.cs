/*
 * Holds one waveform step: its index, focal power and an integer time. All three are settable, and
 * none is validated.
 */
namespace FenbeZa.Dto
{

    public class FocalWaveformDataRow
    {
        public FocalWaveformDataRow(int index, float focalPower, int time)
        {
            Index = index;
            FocalPower = focalPower;
            Time = time;
        }
        #region Implementation

        public int Index { get; set; }

        public float FocalPower { get; set; }

        public int Time { get; set; }

        #endregion
    }

}
