namespace Argon.Utilities
{
    using System;
    using System.Drawing;
    using Argon.BatchProcessing;
    using Argon.UserControls;

    /// <summary>
    /// Draws the Risk Region Individual Risk level using the currently selected Risk Region preferences.
    /// </summary>
    public class RiskRegionIndividualControlDrawer : IDisposable
    {
        #region Fields (1)

        private UserControlRiskRegionIndividual myControl;

        #endregion Fields

        #region Properties (1)

        /// <summary>
        /// Gets or sets a value indicating whether the control allows highlighting.
        /// </summary>
        /// <value><c>true</c> if highlighting is allowed; otherwise, <c>false</c>.</value>
        public bool AllowHighlighting
        {
            // Throws NullReferenceException once disposed, because myControl is then null.
            get { return this.myControl.AllowHighlighting; }
            set { this.myControl.AllowHighlighting = value; }
        }

        #endregion Properties

        #region constructors

        /// <summary>
        /// Initializes a new instance of the RiskRegionIndividualControlDrawer class.
        /// </summary>
        public RiskRegionIndividualControlDrawer()
        {
             // Highlighting and z-order are set before Initialise, so initialisation runs with
             // both already in place.
             this.myControl = new UserControlRiskRegionIndividual();
             this.myControl.AllowHighlighting = false;
             this.myControl.ReverseControlsZOrder();
             this.myControl.Initialise();
        }
        #endregion constructors

        #region Methods

        /// <summary>
        /// Sets the individual risk probability.
        /// </summary>
        /// <param name="probability">The probability.</param>
        public void SetProbability(double probability)
        {
           // Call this before DrawToBitmap so the image shows the new probability.
           this.myControl.UpdateRiskRegionIndividual(probability);
        }

        /// <summary>
        /// Draws the chart control to a bitmap.
        /// </summary>
        /// <returns>Individual Risk Region Bitmap</returns>
        public Bitmap DrawToBitmap()
        {
            // The whole control's client area is captured. The caller owns the returned bitmap,
            // and a zero-sized control makes the Bitmap constructor throw.
            Rectangle control = this.myControl.ClientRectangle;
            Bitmap bitmap = new Bitmap(control.Width, control.Height);
            this.myControl.DrawToBitmap(bitmap, control);

            return bitmap;
        }

        #endregion Methods
        #region IDisposable Implementation

        private bool disposed;

        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                // The control is released only when disposing is true. A second call is a no-op.
                if (disposing && this.myControl != null)
                {
                    this.myControl.Dispose();
                    this.myControl = null;
                }

                this.disposed = true;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion IDisposable Implementation
    }
}
