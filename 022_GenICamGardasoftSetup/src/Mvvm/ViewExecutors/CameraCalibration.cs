/*
 * Holds the two double arrays Mtx and Dist of a camera calibration, set at construction and
 * writable afterwards.
 */
namespace GenICamGardasoftSetup.Mvvm.ViewExecutors
{
    public class CameraCalibration
    {
        public double[] Mtx { get; set; }

        public double[] Dist { get; set; }

        public CameraCalibration(double[] mtx, double[] dist)
        {
            Mtx = mtx;
            Dist = dist;
        }
    }
}
