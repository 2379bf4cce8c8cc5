/*
 * Holds what one autofocus run returns: four curves of contrast against optical power plus the
 * chosen focus value, all set through the constructor and still settable afterwards.
 */
namespace PelmeTia;

public class AutofocusResults
{
    public AutofocusResults(DiopterContrastPoints fittedPlotValues, DiopterContrastPoints realPlotValues, DiopterContrastPoints fineSweepPoints, float bestFocus, DiopterContrastPoints fftContrastPoints)
    {
        FittedPlotValues = fittedPlotValues;
        RealPlotValues = realPlotValues;
        FineSweepPoints = fineSweepPoints;
        BestFocus = bestFocus;
        FftContrastPoints = fftContrastPoints;
    }

    public DiopterContrastPoints FittedPlotValues { get; set; }
    public DiopterContrastPoints RealPlotValues { get; set; }
    public DiopterContrastPoints FineSweepPoints { get; set; }
    public DiopterContrastPoints FftContrastPoints { get; set; }
    /// <summary>
    /// VelrolioAutofocusApi feeds this straight back into setDiopter, so it uses the sweep's units.
    /// </summary>
    public float BestFocus { get; set; }
}
