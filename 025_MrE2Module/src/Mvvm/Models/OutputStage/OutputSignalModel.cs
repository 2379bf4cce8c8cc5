/*
 * Widget model for the output stage. It holds the available output signal names, the selected
 * signal for each axis, a real-time flag and one linear output stage sub-model per axis.
 */
using System.Collections.Immutable;
using GeneralModuleUi.Mvvm.Module.Model;

namespace MrE2Module.Mvvm.Models.OutputStage
{
    /// <summary>
    /// This is the model bound to the UI.
    /// </summary>
    public class OutputSignalModel : AbstractWidgetModel
    {
        public ImmutableList<string> OutputSignals { get; set; }
        public string SelectedOutputSignalX { get; set; }
        public string SelectedOutputSignalY { get; set; }
        public OutputSignalLinearOutputStageModel LinearOutputStageX { get; set; }
        public OutputSignalLinearOutputStageModel LinearOutputStageY { get; set; }
        public bool IsRealTime { get; set; }

        /// <summary>
        /// Sets only the list, the two selections and the flag. LinearOutputStageX and
        /// LinearOutputStageY stay null until they are assigned.
        /// </summary>
        public OutputSignalModel(ActionButtonContextMenuItem[] actionList,
            ImmutableList<string> outputSignals, string selectedOutputSignalX,
            string selectedOutputSignalY, bool isRealTime) : base(actionList)
        {
            OutputSignals = outputSignals;
            SelectedOutputSignalX = selectedOutputSignalX;
            SelectedOutputSignalY = selectedOutputSignalY;
            IsRealTime = isRealTime;
        }
    }
}
