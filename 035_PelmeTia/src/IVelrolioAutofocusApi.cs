/*
 * Exposes the narrow public entry: a sweep that returns the image taken at best focus, and a
 * best-focus pick from frames already captured.
 */
using OpenCvSharp;

namespace PelmeTia;

public interface IVelrolioAutofocusApi
{
    Mat Autofocus(float diopterStart, float diopterEnd, Action<float> setDiopter, Func<Mat> getImage, int lensSettleTime,
                  float coarseSweepDelta, float fineSweepDelta);
    float BestFocus(List<(double Diopter, Mat Image)> imagesWithDiopters);
}
