/*
 * Widget model for the control-mode stage. It holds a selected mode index for each axis,
 * sub-models for two PID variants on each axis, and a resonant-amplitude model for Y only. The
 * constructor sets only the action list and the two indices, so every sub-model stays null until
 * it is assigned.
 */
using GeneralModuleUi.Mvvm.Module.Model;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Mvvm.Models.ControlModeStage
{
    /// <summary>
    /// This is the model bound to the UI.
    /// </summary>
    public class ControlModeModel : AbstractWidgetModel
    {
        public int SelectedModeX { get; set; }
        public int SelectedModeY { get; set; }
        public ControlModeOfPidModel OfPidModelX { get; set; }
        public ControlModeOfPidModel OfPidModelY { get; set; }
        public ControlModeAnglePidModel AnglePidModelX { get; set; }
        public ControlModeAnglePidModel AnglePidModelY { get; set; }
        public ControlModeResonantAmplitudeModel ResonantAmplitudeModelY { get; set; }

        public ControlModeModel(ActionButtonContextMenuItem[] actionList,
            int selectedModeX, int selectedModeY) : base(actionList)
        {
            SelectedModeX = selectedModeX;
            SelectedModeY = selectedModeY;
        }

        /// <summary>
        /// Any axis value other than X returns the Y model.
        /// </summary>
        public ControlModeOfPidModel GetOfPidModel(EAxis axis)
        {
            return axis == EAxis.X ? OfPidModelX : OfPidModelY;
        }

        /// <summary>
        /// Uses the same rule, X or else Y. The resonant-amplitude model has no such getter.
        /// </summary>
        public ControlModeAnglePidModel GetAnglePidModel(EAxis axis)
        {
            return axis == EAxis.X ? AnglePidModelX : AnglePidModelY;
        }
    }
}
