namespace MrE2Module.Mvvm.Models.ControlModeStage
{
    /// <summary>
    /// This is the model bound to the UI, that contains all information for ControlMode/ControlModeResonantAmplitude.
    /// </summary>
    public class ControlModeResonantAmplitudeModel : AbstractSeparateChannelsModel
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ControlModeResonantAmplitudeModel(bool isEnabled,
            float actualMechanicalAmplitude, float drivingCurrent, float drivingFrequency, 
            float desiredMechanicalAmplitude)
        {
            // All values are stored unchecked. ControlModeModel keeps only a Y instance of this
            // model.
            IsEnabled = isEnabled;
            ActualMechanicalAmplitude = actualMechanicalAmplitude;
            DrivingCurrent = drivingCurrent;
            DrivingFrequency = drivingFrequency;
            DesiredMechanicalAmplitude = desiredMechanicalAmplitude;
        }

        /// <summary>
        /// The config file structure has no fields for these values; XyConfigFileCloseLoop carries
        /// only the I, P and D gains.
        /// </summary>
        public bool IsEnabled { get; set; }
        public float ActualMechanicalAmplitude { get; set; }
        public float DrivingCurrent { get; set; }
        public float DrivingFrequency { get; set; }
        
        /// <summary>
        /// Rate up or slow Mechanical Amplitude.
        /// </summary>
        public float DesiredMechanicalAmplitude { get; set; }
    }
}
