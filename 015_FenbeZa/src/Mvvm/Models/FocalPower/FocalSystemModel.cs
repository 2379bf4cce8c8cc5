/*
 * Holds the focal-system widget state: the available operation modes, the selected mode, flags for
 * real-time updates and lens configuration, and one sub-model per mode. The constructor leaves all
 * four mode models null until they are set.
 */
using System.Collections.Immutable;
using FenbeZa.Resources;

// ReSharper disable once CheckNamespace

namespace FenbeZa.Mvvm.Models.FocalPower
{

    public class FocalSystemModel : GeneralModuleUi.Mvvm.Module.Model.AbstractWidgetModel
    {

        public FocalSystemModel(
            GeneralModuleUi.Mvvm.Module.Model.ActionButtonContextMenuItem[] actionList,
            ImmutableList<string> operationModes, string selectedOperationMode, bool isRealTime,
            bool isLensConfigured) : base(actionList)
        {
            OperationModes = operationModes;
            SelectedOperationMode = selectedOperationMode;
            IsRealTime = isRealTime;
            IsLensConfigured = isLensConfigured;
            // Set to true here regardless of the arguments, so every new model starts with
            // real-time input allowed.
            IsRealTimeInputAllowed = true;

        }

        public FocalSystemContinuousModeModel ContinuousModeModel { get; set; }

        public FocalSystemSwitchedModeModel SwitchedModeModel { get; set; }

        public FocalSystemWaveformModeModel WaveformModeModel { get; set; }

        public FocalSystemAnalogModeModel AnalogModeModel { get; set; }

        public ImmutableList<string> OperationModes { get; set; }

        public string SelectedOperationMode { get; set; }

        public bool IsRealTime { get; set; }

        public bool IsLensConfigured { get; set; }

        public bool IsRealTimeInputAllowed { get; set; }
    }

}
