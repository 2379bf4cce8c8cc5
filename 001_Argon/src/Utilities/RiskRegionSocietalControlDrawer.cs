namespace Argon.Utilities
{
    using System;
    using System.Drawing;
    using Argon.BatchProcessing;
    using Argon.UserControls;

    /// <summary>
    /// Draws the Risk Region Societal using the currently selected Risk Region preferences.
    /// </summary>
    public class RiskRegionSocietalControlDrawer : IDisposable
    {
        #region Fields (2)

        private UserControlRiskRegionSocietal myControl;
        private BatchInputRiskAssessment myCurrentRiskAssessment;

        #endregion Fields

        #region constructors

        /// <summary>
        /// Initializes a new instance of the RiskRegionSocietalControlDrawer class.
        /// </summary>
        public RiskRegionSocietalControlDrawer()
        {
            // The control is never shown on screen; it exists only to be rendered into bitmaps and
            // is released by Dispose.
            this.myControl = new UserControlRiskRegionSocietal();
            this.myControl.Initialise(null);
            this.myCurrentRiskAssessment = null;
        }

        #endregion constructors

        #region Methods

        /// <summary>
        /// Sets the risk assessment data.
        /// </summary>
        /// <param name="riskAssessment">The risk assessment.</param>
        public void SetRiskAssessment(BatchInputRiskAssessment riskAssessment)
        {
            // riskAssessment must not be null, or the next line throws NullReferenceException.
            this.myCurrentRiskAssessment = riskAssessment;

            // Population size and calculator are both set before UpdateGroupRiskChart, so the
            // chart is rebuilt from the new pair.
            this.myControl.GroupPopulationSize = this.myCurrentRiskAssessment.BatchCalcHazardAssessment.BatchInputHazardAssessment.PopulationSize;
            this.myControl.ArgonCalculator = this.myCurrentRiskAssessment.BatchCalcHazardAssessment.ArgonCalculatorBatchGroup;
            this.myControl.UpdateGroupRiskChart();
        }

        /// <summary>
        /// Draws the chart control to a bitmap.
        /// </summary>
        /// <returns>Societal Risk Region Bitmap</returns>
        public Bitmap DrawChartToBitmap()
        {
            // The bitmap is sized from the chart's client area, not the whole control's.
            Rectangle control = this.myControl.ChartGroupRisk.ClientRectangle;
            // The caller owns the returned bitmap and must dispose it. A zero width or height
            // makes the Bitmap constructor throw ArgumentException.
            Bitmap bitmap = new Bitmap(control.Width, control.Height);

            this.myControl.DrawToBitmap(bitmap, control);

            return bitmap;
        }

        #endregion Methods

        #region IDisposable Implementation

        private bool disposed;

        /// <summary>
        ////Dispose of any managed and unmanaged resources.
        /// </summary>
        /// <param name="disposing">the usercontrol is disposing.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Repeat calls do nothing. After disposal myControl is null, so other members throw.
            if (!this.disposed)
            {
                // The control is released only on an explicit Dispose, not from a finalizer.
                if (disposing && this.myControl != null)
                {
                    this.myControl.Dispose();
                    this.myControl = null;
                }

                this.disposed = true;
            }
        }

        /// <summary>
        /// Dispose of the usercontrol.
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable Implementation
    }
}
