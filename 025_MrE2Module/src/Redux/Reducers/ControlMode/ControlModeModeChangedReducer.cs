/*
 * Records the selected control system for one axis as an integer on the control mode model.
 */
using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models.ControlModeStage;
using MrE2Module.Redux.Actions;
using MrE2Module.Redux.Actions.ControlMode;
using MrE2ModuleSdk.Dto;
using MrE2ModuleSdk.Device.Systems;
using Unity.Interception.Utilities;

namespace MrE2Module.Redux.Reducers.ControlMode
{
    public class ControlModeModeChangedReducer : AbstractWidgetReducer<ControlModeModel, ControlModeDeviceSystem,
        ControlModeSelectedModeChangedAction>
    {
        protected override ControlModeModel ExecuteReducer(ControlModeModel newModel,
            ControlModeSelectedModeChangedAction action)
        {
            // An axis value other than X or Y matches neither case and leaves the model as it was.
            switch (action.Axis)
            {
                case EAxis.X:
                    // The enum is stored by its underlying integer, so renumbering the enum
                    // changes what this field means.
                    newModel.SelectedModeX = (int) action.System;
                    break;
                case EAxis.Y:
                    newModel.SelectedModeY = (int) action.System;
                    break;
            }
            return newModel;
        }
    }
}
