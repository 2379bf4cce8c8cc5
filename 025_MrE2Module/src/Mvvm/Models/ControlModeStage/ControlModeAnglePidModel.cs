namespace MrE2Module.Mvvm.Models.ControlModeStage
{
    /// <summary>
    /// This is the model bound to the UI, that contains all information for ControlMode/AnglePid.
    /// </summary>
    public class ControlModeAnglePidModel : AbstractSeparateChannelsModel
    { 
        /// <summary>
        /// Constructor.
        /// </summary>
        public ControlModeAnglePidModel(float iGain, float pGain, float dGain)
        {
            // CutOffFrequency is not a constructor argument and stays 0 until set. The order is I,
            // P, D, all float, so misordered call sites still compile.
            IGain = iGain;
            PGain = pGain;
            DGain = dGain;
        }

        /// <summary>
        /// IGain constant value.
        /// </summary>
        public float IGain { get; set; }
        
        /// <summary>
        /// PGain constant value.
        /// </summary>
        public float PGain { get; set; }
        
        /// <summary>
        /// DGain constant value.
        /// </summary>
        public float DGain { get; set; }
        
        /// <summary>
        /// Cut off frequency.
        /// </summary>
        public float CutOffFrequency { get; set; }
    }
}
