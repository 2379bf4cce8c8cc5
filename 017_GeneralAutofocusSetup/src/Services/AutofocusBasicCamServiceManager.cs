/*
 * Autofocus with no camera preparation: runs the inherited coarse sweep, the fine sweep, the
 * merge, the fit and the fallback check, then moves the lens and returns every data set for
 * plotting. Nothing deletes earlier saved frames here, so file numbers carry on across runs of one
 * instance.
 */
using GeneralAutofocusSetup.Utils;
using OpenCvSharp;
using PelmeTia;
using System.Linq;
using System.Windows.Forms;
using OpenCvSharp.Extensions;
using MathNet.Numerics;

namespace GeneralAutofocusSetup.Services
{
    public class AutofocusBasicCamServiceManager : AbstractAutofocusServiceManager, IAutofocusBasicCamServiceManager
    {
        public AutofocusResults Autofocus(AutofocusBasicCamParameters autofocusParameters)
        {
            // Zero offset: the fitted peak is used unshifted.
            var focusOffset = 0;

            AutofocusFirstSweep(autofocusParameters.DiopterEnd, autofocusParameters.DiopterStart,
                autofocusParameters.GetImage, autofocusParameters.SetDiopter, autofocusParameters.LensSettleTime, out var diopter1,
                out var contrast1,
                autofocusParameters.CoarseSweepDelta, autofocusParameters.FineSweepDelta, out var threshold,
                out var diopterAround, autofocusParameters.SavePath);

            AutofocusSecondSweep(diopterAround, autofocusParameters.GetImage, autofocusParameters.SetDiopter,
                autofocusParameters.LensSettleTime, out var diopter2, out var contrast2, threshold, contrast1.Max(), autofocusParameters.CoarseSweepDelta,
                autofocusParameters.FineSweepDelta, autofocusParameters.SavePath);

            MergeSweeps(diopter1, diopter2, contrast1, contrast2, out var diopterFinal, out var contrastFinal);

            var bestFocus = FindTheFit(diopterFinal, contrastFinal, threshold, focusOffset, out var lorentz, out var xRange);
            bestFocus = SetBestFocusToClosestValueIfFitFailed(bestFocus, diopterAround, autofocusParameters.CoarseSweepDelta,
                diopter2, contrast2);


            SetCameraPropertiesAfterAutofocus(autofocusParameters.SetDiopter, bestFocus, autofocusParameters.CoarseSweepDelta,
                autofocusParameters.DiopterStart);

            // Fitted curve, merged samples, fine sweep, best focus, and the coarse sweep last;
            // each pair takes contrast first, then diopter.
            return new AutofocusResults(new DiopterContrastPoints(lorentz, xRange.ToList()),
                new DiopterContrastPoints(contrastFinal, diopterFinal), new DiopterContrastPoints(contrast2, diopter2),
                bestFocus, new DiopterContrastPoints(contrast1, diopter1));
        }
    }
}
