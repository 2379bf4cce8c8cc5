/*
 * Result of one autofocus run: the chosen diopter plus four pairs of parallel lists for plotting,
 * each pairing contrast values with the diopters they were measured or fitted at.
 */
using System.Collections.Generic;

namespace GeneralAutofocusSetup.Services
{
    public class AutofocusResults
    {
        public AutofocusResults(DiopterContrastPoints fittedPlotValues, DiopterContrastPoints realPlotValues,
            DiopterContrastPoints fineSweepPoints,
            float bestFocus, DiopterContrastPoints fftContrastPoints)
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
        /// <summary>
        /// Both Autofocus methods put the coarse sweep here.
        /// </summary>
        public DiopterContrastPoints FftContrastPoints { get; set; }
        public float BestFocus { get; set; }
    }

    public class DiopterContrastPoints
    {
        /// <summary>
        /// Contrast comes first, optical power second; both lists are stored as passed, index for
        /// index.
        /// </summary>
        public DiopterContrastPoints(List<double> contrast, List<double> opticalPower)
        {
            Contrast = contrast;
            OpticalPower = opticalPower;
        }

        public List<double> Contrast { get; set; }
        public List<double> OpticalPower { get; set; }
    }
}
