/*
 * Connects a focal-power widget to a device controller and to a shared model. Setup builds the
 * model with its context-menu entries and localized operation modes. User actions either change
 * the model and push it with PropagateModelChange, or, for real-time input, dispatch an action.
 * Device reads and writes look up the controller by the widget's electronic id on every call. The
 * model is only set in PostConstructor, so it must run before any other member.
 */
using FenbeZa.Holders;
using FenbeZa.Mvvm.Models.FocalPower;
using FenbeZa.Redux.Actions.FocalPower;
using FenbeZa.Resources;
using FenbeZa.Services;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Mvvm.Platform;
using Unity;
using System.Collections.Immutable;

namespace FenbeZa.Mvvm.ViewExecutors.FocalPower
{
    public class FocalSystemViewExecutor : AbstractWidgetViewExecutor<FocalSystemModel>, IFocalSystemViewExecutor
    {
        [Dependency]
        public ITalvedexDriverDeviceControllerHolder ControllerHolder { private get; set; }

        [Dependency]
        public ITalvedexDriverModeEnumToStringConverterService ModeEnumToStringConverter { private get; set; }

        public override void PostConstructor()
        {
            // The numbers are menu item ids passed back to ExecuteMenuItem; the list order is the
            // display order, so ids need not be sequential.
            var actionButtonContextMenuItem = new[]
            {
                new ActionButtonContextMenuItem(Localization.ReadValuesFromDevice, 0),
                new ActionButtonContextMenuItem(Localization.ChangeConfiguration, 5),
                new ActionButtonContextMenuItem(Localization.Import, 1),
                new ActionButtonContextMenuItem(Localization.Export, 2)
            };
            var focalSystemViewModes = new[]
            {
                Localization.ContinuousMode,
                Localization.SwitchedMode,
                Localization.AnalogMode,
                Localization.WaveformMode,
            };
            // The first mode in the list becomes the initial selection.
            Model = new FocalSystemModel(actionButtonContextMenuItem, focalSystemViewModes.ToImmutableList(),
                focalSystemViewModes[0], false, false);
        }

        public override void ExecuteMenuItem(int actionItemId)
        {
            // Only id 5 is handled here; the other ids fall through with no effect.
            if (actionItemId == 5)
            {
                Model.IsLensConfigured = false;
                PropagateModelChange(Model);
            }
        }

        public void ToggleRealTime(bool value)
        {
            Dispatch(new FocalSystemRealTimeInputChangedAction(WidgetId, value));
        }

        public void OperationModeChanged(string value)
        {
            // Modes are matched against the localized strings, so a value that matches none leaves
            // every mode flag false and real-time input allowed.
            Model.SelectedOperationMode = value;
            Model.WaveformModeModel.IsModeSelected = value == Localization.WaveformMode;
            Model.ContinuousModeModel.IsModeSelected = value == Localization.ContinuousMode;
            Model.SwitchedModeModel.IsModeSelected = value == Localization.SwitchedMode;
            Model.AnalogModeModel.IsModeSelected = value == Localization.AnalogMode;
            // Real-time input is blocked only while the analog mode is selected.
            Model.IsRealTimeInputAllowed = !Model.AnalogModeModel.IsModeSelected;

            PropagateModelChange(Model);
        }

        public float GetFocalPowerMinimum()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            return controller.ReadMinimumFocalPower();
        }

        public float GetFocalPowerMaximum()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            return controller.ReadMaximumFocalPower();
        }

        public async Task GetValuesFromDevice()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            // The driver mode is read through Task.Run so the blocking device call stays off the
            // caller's thread.
            var talvedexDriverMode = await Task.Run(() => controller.ReaDriverMode());
            OperationModeChanged(ModeEnumToStringConverter.ConvertModeToOperationModeString(talvedexDriverMode));

            PropagateModelChange(Model);
        }

        public void CheckLensConfigured()
        {
            var focalPowerMaximum = ControllerHolder.GetController(WidgetId.ElectronicId).ReadMaximumFocalPower();
            // A maximum of zero counts as unconfigured; any nonzero value, such as -3, counts as
            // configured.
            Model.IsLensConfigured = Math.Abs(focalPowerMaximum) > 0;

            PropagateModelChange(Model);
        }

        public void SetNoEepromConfiguration(float minimumCurrentValue, float maximumCurrentValue, float minimumFocalPower, float maximumFocalPower)
        {
            // This writes to the device only and leaves the model unchanged; IsLensConfigured is
            // updated only when CheckLensConfigured runs.
            ControllerHolder.GetController(WidgetId.ElectronicId).SetNoEepromConfiguration(minimumCurrentValue, maximumCurrentValue, minimumFocalPower, maximumFocalPower);
        }
    }
}
