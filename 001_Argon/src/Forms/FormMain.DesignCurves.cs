using Argon.DesignCurves.Forms;

namespace Argon.Forms
{
    public partial class FormMain
    {
        partial void OpenDesignCurves(double[] clearingTime, double[] voltage, int numDataPoints, bool societalMode)
        {
            FormDesignCurves form = new FormDesignCurves(clearingTime, voltage, numDataPoints, societalMode, CreateReportData(), myStandardCurveGroupEG0);
            form.Show(this);
        }
    }
}
