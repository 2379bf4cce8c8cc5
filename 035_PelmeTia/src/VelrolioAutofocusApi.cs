/*
 * Wraps AutofocusService behind the simpler public API: Autofocus runs the sweep, moves the lens
 * to the result and returns one new frame, while BestFocus passes straight through.
 */
using OpenCvSharp;

namespace PelmeTia;

public class OverExposureException : Exception
{
    /// <summary>
    /// Carries no message or inner exception.
    /// </summary>
    public OverExposureException() : base() { }
}

public class VelrolioAutofocusApi : IVelrolioAutofocusApi
{
    private IAutofocusService _autofocusService;

    public VelrolioAutofocusApi()
    {
        // Each API object builds its own service rather than taking one in.
        _autofocusService = new AutofocusService();
    }

    public Mat Autofocus(float diopterStart, float diopterEnd, Action<float> setDiopter, Func<Mat> getImage, int lensSettleTime, float coarseSweepDelta, float fineSweepDelta)
    {
        var autofocusOutcome = _autofocusService.Autofocus(diopterStart, diopterEnd, setDiopter, getImage, lensSettleTime,
                                                           coarseSweepDelta, fineSweepDelta);
        // Must run before getImage so the returned frame is captured at the chosen focus, not
        // wherever the sweep left the lens.
        setDiopter(autofocusOutcome.BestFocus); // set optimized diopter 
        return getImage();
    }

    public float BestFocus(List<(double Diopter, Mat Image)> imagesWithDiopters)
    {
        return _autofocusService.BestFocus(imagesWithDiopters);
    }
}
