/*
 * Drives the switched-mode focal power widget by reading the active and idle focal power and the
 * trigger sense flag from the controller that the holder returns for WidgetId.ElectronicId, and by
 * writing edited values back. Controller calls run off the calling thread through Task.Run or
 * Task.Factory.StartNew. Model fields are set after each await, then PropagateModelChange
 * publishes the model. PostConstructor must run first, because the other members read or write
 * Model.
 */
using FenbeZa.Holders;
using ZalvaNex.Device;
using FenbeZa.Mvvm.Models.FocalPower;
using FenbeZa.Resources;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Mvvm.Platform;
using Unity;
using System.Collections.Immutable;

namespace FenbeZa.Mvvm.ViewExecutors.FocalPower
{
    public class FocalSystemSwitchedModeViewExecutor :
        AbstractWidgetViewExecutor<FocalSystemSwitchedModeModel>,
        IFocalSystemSwitchedModeViewExecutor
    {
        [Dependency]
        public ITalvedexDriverDeviceControllerHolder ProductControllerHolder { private get; set; }
        public override void ExecuteMenuItem(int actionItemId)
        {
            // Only menu item 0 does anything here, and only while this mode is selected. The read
            // task is not awaited, so this method returns before the values arrive.
            if (actionItemId == 0 && Model.IsModeSelected)
            {
                GetValuesFromDevice();
            }
        }

        public async Task GetValuesFromDevice()
        {
            var controller = ProductControllerHolder.GetController(WidgetId.ElectronicId);

            // The reads run one after another, each awaited before the next starts, and the model
            // is published once after all three.
            Model.ActiveFocalPower = await Task.Run(() => controller.ReadActiveFocalPower());
            Model.IdleFocalPower = await Task.Run(() => controller.ReadIdleFocalPower());
            await ReadTriggerSenseFlag(controller);

            PropagateModelChange(Model);
        }

        private async Task ReadTriggerSenseFlag(ITalvedexDriverDeviceController controller)
        {
            var isActiveTriggerSense = await Task.Run(() => controller.ReadTriggerSenseFlag());
            // A true flag maps to ActiveTriggerSense and a false flag to IdleTriggerSense, the two
            // options built in PostConstructor.
            Model.SelectedTriggerSense = isActiveTriggerSense ? Localization.ActiveTriggerSense : Localization.IdleTriggerSense;
        }

        public override void PostConstructor()
        {
            // The starting state has the mode not selected, both focal powers at 0, and
            // ActiveTriggerSense preselected.
            var triggerSenseOptions = new[]
            {
                Localization.ActiveTriggerSense,
                Localization.IdleTriggerSense
            };
            var isActive = false;
            var activeFocalPower = 0.0f;
            var idleFocalPower = 0.0f;
            Model = new FocalSystemSwitchedModeModel(isActive, activeFocalPower, idleFocalPower, triggerSenseOptions.ToImmutableList(), Localization.ActiveTriggerSense);
        }

        public void ChangeValueInState(EFocalPower focalPowerType, float value)
        {
            // This updates only the model, not the device. Any other EFocalPower value still
            // republishes the unchanged model.
            switch (focalPowerType)
            {
                case EFocalPower.Idle:
                    Model.IdleFocalPower = value;
                    break;
                case EFocalPower.Active:
                    Model.ActiveFocalPower = value;
                    break;
            }

            PropagateModelChange(Model);
        }

        public async Task ChangeValueInDeviceAsync(EFocalPower focalPowerType, float value, bool isRealTime, bool isValid)
        {
            // The device is written only when real-time input is on and the value is valid.
            // Otherwise nothing changes.
            if (!isRealTime || !isValid)
            {
                return;
            }

            var controller = ProductControllerHolder.GetController(WidgetId.ElectronicId);
            switch (focalPowerType)
            {
                case EFocalPower.Idle:
                    // The controller takes both powers in one call, so the edited value is paired
                    // with the other value taken from Model. For example, setting idle to 2.5
                    // while Model.ActiveFocalPower is 4 writes (4, 2.5).
                    await Task.Factory.StartNew(
                        () =>
                        {
                            controller.WriteActiveIdleFocalPowerSwitchedMode(Model.ActiveFocalPower, value);
                        }, TaskCreationOptions.AttachedToParent);
                    break;
                case EFocalPower.Active:
                    await Task.Factory.StartNew(
                        () =>
                        {
                            controller.WriteActiveIdleFocalPowerSwitchedMode(value, Model.IdleFocalPower);
                        }, TaskCreationOptions.AttachedToParent);
                    break;
            }
        }

        public async Task<float> GetFocalPowerMinimum()
        {
            var controller = ProductControllerHolder.GetController(WidgetId.ElectronicId);
            return await Task.Run(() => controller.ReadMinimumFocalPower());
        }

        public async Task<float> GetFocalPowerMaximum()
        {
            var controller = ProductControllerHolder.GetController(WidgetId.ElectronicId);
            return await Task.Run(() => controller.ReadMaximumFocalPower());
        }

        public async Task FocalPowerSetToDevice(float activeFocalPower, float idleFocalPower)
        {
            var controller = ProductControllerHolder.GetController(WidgetId.ElectronicId);
            await Task.Run(() =>
            {
                controller.WriteActiveIdleFocalPowerSwitchedMode(activeFocalPower, idleFocalPower);
            });
            // The model is updated only after the device write completes. If the write throws, the
            // old values stay.
            Model.ActiveFocalPower = activeFocalPower;
            Model.IdleFocalPower = idleFocalPower;
            PropagateModelChange(Model);
        }

        public async Task TriggerSenseChanged(string value, bool isRealTime)
        {
            // Without real-time input the device is skipped, but the selection is still stored
            // below. Any string other than ActiveTriggerSense writes false.
            if (isRealTime)
            {
                var controller = ProductControllerHolder.GetController(WidgetId.ElectronicId);

                if (value == Localization.ActiveTriggerSense)
                {
                    await Task.Run(() =>
                    {
                        controller.WriteTriggerSenseFlag(true);
                    });
                }
                else
                {
                    await Task.Run(() =>
                    {
                        controller.WriteTriggerSenseFlag(false);
                    });
                }
            }

            Model.SelectedTriggerSense = value;
            PropagateModelChange(Model);
        }
    }
}
