namespace Argon.CalculatorDataStructures
{
    // ------------------------------------------------------------------------
    // This class stores the dynamic settings that are used to control the
    // calculation of the fibrillation probability data.
    // ------------------------------------------------------------------------
    public class CalculationSettings
    {
        #region Private Variables
        private HazardLimits hazardLimits;
        #endregion

        #region Constructor and Initialisers

        public CalculationSettings()
        {
            hazardLimits = new HazardLimits();
        }

        /// <summary>
        /// Makes a separate limits object with copied values, so changing the copy leaves the
        /// source unchanged.
        /// </summary>
        public CalculationSettings(CalculationSettings copy)
        {
            this.hazardLimits = new HazardLimits();
            this.hazardLimits.Copy(copy.limits);
        }
        #endregion

        #region Public Properties

        public HazardLimits limits
        {
            get { return hazardLimits; }
        }

        #endregion
    }
}
