/*
 * Holds the switched-mode state: active and idle focal power, the trigger-sense options with the
 * selected one, and the real-time and mode-selected flags. The base gets an empty action list, so
 * the widget has no context-menu actions. IsModeSelected is not set by the constructor and starts
 * false.
 */
using System.Collections.Immutable;
using FenbeZa.Resources;
using GeneralModuleUi.Mvvm.Module.Model;

// ReSharper disable once CheckNamespace

namespace FenbeZa.Mvvm.Models.FocalPower
{

    public class FocalSystemSwitchedModeModel : AbstractWidgetModel
    {

        public FocalSystemSwitchedModeModel(bool isRealTime, float activeFocalPower, float idleFocalPower,
            ImmutableList<string> triggerSenseOptions, string selectedTriggerSense) : base(new ActionButtonContextMenuItem[]
        {

        })
        {
            IsRealTime = isRealTime;
            ActiveFocalPower = activeFocalPower;
            IdleFocalPower = idleFocalPower;
            TriggerSenseOptions = triggerSenseOptions;
            SelectedTriggerSense = selectedTriggerSense;
        }


        public bool IsModeSelected { get; set; }

        public bool IsRealTime { get; set; }

        public float ActiveFocalPower { get; set; }

        public float IdleFocalPower { get; set; }

        public ImmutableList<string> TriggerSenseOptions { get; set; }

        public string SelectedTriggerSense { get; set; }
    }
}
