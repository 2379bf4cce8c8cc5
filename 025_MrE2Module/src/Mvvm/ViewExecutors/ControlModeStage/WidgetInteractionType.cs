using GeneralModuleUi;

namespace MrE2Module.Mvvm.ViewExecutors.ControlModeStage
{
    /// <summary>
    /// Shared event codes this module's widgets raise for the others of the same electronic.
    /// </summary>
    public enum WidgetInteractionType : long
    {
        /// <summary>
        /// The input signal widget re-reads whether its Y channel is free (code 2, DisableYAxis).
        /// </summary>
        ResonantAmplitudeStatusChanged = GeneralModuleUiConstants.SharedEventCodes.DisableYAxis
    }
}
