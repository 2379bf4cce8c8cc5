using System.Windows.Forms;
using Argon.CalculatorDataStructures;
using C1.Win.C1Chart;
using Argon.Utilities;
using Extreme.Numerics;
using Argon.CalculatorDataStructures.InputData;
using Argon.CalculatorDataStructures.InputData.HazScenarioInput;
using Argon.CalculatorDataStructures.InputData.FaultDataInput;
using Argon.DesignCurves.Utilities;
using Argon.Inputs;
using Argon.Integration;
using Argon.Enumerations;

namespace Argon.DesignCurves.Forms
{
    public partial class FormDesignCurves : System.Windows.Forms.Form
    {
        // callback delegate
        private delegate void UpdateCurveFitCallback(RationalCurveEventArgs e);
    }
}
