namespace MrE2Module.Mvvm.Models.ControlModeStage
{
    /// <summary>
    /// This is the model bound to the UI, that contains all information for ControlMode/OfPid.
    /// </summary>
    public class ControlModeOfPidModel : AbstractSeparateChannelsModel
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ControlModeOfPidModel(float gain, float pGain, float dGain)
        {
            // The first argument, named gain, becomes IGain. The order is I, P, D, all float, so
            // misordered call sites still compile.
            IGain = gain;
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
    }
}
