/*
 * Connects the USB/UART input-signal widget, which holds a current, angle or optical-feedback
 * value per axis, to the device controller and the state store. GetValuesFromDevice picks the unit
 * from the device's active control mode and loads only that one value into the model. The
 * Write*Registers methods update the device, then state. ChangeValueInDeviceAsync and
 * ChangeValueInState split the same work, so an edit can reach state alone when real-time input is
 * off or the value is invalid. Device calls run on thread-pool tasks through the controller
 * fetched for WidgetId.ElectronicId.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GeneralModuleCore.Dtos;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Mvvm.Platform;
using MrE2Module.Holders;
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2Module.Redux.Actions.InputSignal;
using MrE2ModuleSdk.Device;
using MrE2ModuleSdk.Dto;
using Unity;
using Task = System.Threading.Tasks.Task;

namespace MrE2Module.Mvvm.ViewExecutors.InputSignalStage
{
    public class
        InputSignalUsbUartViewExecutor : AbstractSpecificAxisViewExecutor<InputSignalUsbUartModel>,
            IInputSignalUsbUartViewExecutor
    {
        /// <summary>
        /// Set by Unity property injection; every device method dereferences it, so it must be
        /// assigned before use.
        /// </summary>
        private IMrE2ForMr15Dash30DeviceControllerHolder _productControllersHolder;

        [Dependency]
        public IMrE2ForMr15Dash30DeviceControllerHolder ProductControllersHolder
        {
            set => _productControllersHolder = value;
        }

        public override void PostConstructor()
        {
            // All values start at their defaults except the unit selector, which starts on
            // OpticalFeedback; SelectedOption stores the EUnitType as an int.
            Model = new InputSignalUsbUartModel(
                angle: default,
                opticalFeedback: default,
                current: default,
                selectedOption: (int)EUnitType.OpticalFeedback,
                isRealTimeInputEnabled: default);
        }

        public override async Task GetValuesFromDevice()
        {
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);
            // The control mode decides the unit: Torque gives Current, Velocity gives
            // OpticalFeedback, Position gives Angle, and any other mode falls back to
            // OpticalFeedback.
            var mode = await Task.Run(() => controller.ReadActiveControlModeStageSystem(Axis));

            switch (mode)
            {
                case EMrE2ControlModeSystems.Torque:
                    Model.SelectedOption = (int)EUnitType.Current;
                    break;
                case EMrE2ControlModeSystems.Velocity:
                    Model.SelectedOption = (int)EUnitType.OpticalFeedback;
                    break;
                case EMrE2ControlModeSystems.Position:
                    Model.SelectedOption = (int)EUnitType.Angle;
                    break;
                default:
                    Model.SelectedOption = (int)EUnitType.OpticalFeedback;
                    break;
            }

            var selectedUnit = (EUnitType)Model.SelectedOption;

            // Only the value matching the chosen unit is read. For example, mode Position selects
            // Angle and only ReadInputSignalAngle runs, while the other two model fields keep
            // their previous values.
            switch (selectedUnit)
            {
                case EUnitType.Current:
                    Model.Current = await Task.Run(() => controller.ReadInputSignalCurrent(Axis));
                    break;
                case EUnitType.Angle:
                    Model.Angle = await Task.Run(() => controller.ReadInputSignalAngle(Axis));
                    break;
                case EUnitType.OpticalFeedback:
                    Model.OpticalFeedback = await Task.Run(() => controller.ReadInputSignalOpticalFeedback(Axis));
                    break;
            }

            // ChangeForbidden is lowered only around PropagateModelChange and is left true
            // afterwards, whatever it was on entry.
            Model.ChangeForbidden = false;
            PropagateModelChange(Model);
            Model.ChangeForbidden = true;
        }

        /// <summary>
        /// Switching the stage system to UsbUart and writing the current run in parallel. The state
        /// action is dispatched only after both finish, so a failed write leaves state unchanged.
        /// The optical-feedback and angle methods below follow the same pattern.
        /// </summary>
        public async Task WriteCurrentRegisters(float value, EAxis axis)
        {
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);

            await Task.WhenAll(new List<Task>
            {
                Task.Run(() =>
                {
                    controller.ChangeActiveInputStageSystem(axis: axis, EmrE2InputStageSystems.UsbUart);
                }),
                Task.Run(() => { controller.WriteInputSignalCurrent(axis, value); })
            });

            Dispatch(new InputSignalUsbUartCurrentSetAction(WidgetId, value, axis));
        }

        public async Task WriteOpticalFeedbackRegisters(float value, EAxis axis)
        {
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);

            await Task.WhenAll(new List<Task>
            {
                Task.Run(() =>
                {
                    controller.ChangeActiveInputStageSystem(axis: axis, EmrE2InputStageSystems.UsbUart);
                }),
                Task.Run(() => { controller.WriteInputSignalOpticalFeedback(axis, value); })
            });

            Dispatch(new InputSignalUsbUartOpticalFeedbackSetAction(WidgetId, value, axis));
        }

        public async Task WriteAngleRegisters(float value, EAxis axis)
        {
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);
            await Task.WhenAll(new List<Task>
            {
                Task.Run(() =>
                {
                    controller.ChangeActiveInputStageSystem(axis: axis, EmrE2InputStageSystems.UsbUart);
                }),
                Task.Run(() => { controller.WriteInputSignalAngle(axis, value); }),
            });

            Dispatch(new InputSignalUsbUartAngleSetAction(WidgetId, value, axis));
        }

        public void SelectionChanged(EUnitType selectedOption, EAxis axis)
        {
            Dispatch(new InputSignalUsbUartChangedUnitAction(WidgetId, unit: selectedOption, axis));
        }

        /// <summary>
        /// Does nothing unless real-time input is on and the value is valid. Unlike the
        /// Write*Registers methods, the value write is awaited before the stage system is switched
        /// to UsbUart. The switch still happens for a unit outside the three handled cases, and
        /// then no value is written.
        /// </summary>
        public async Task ChangeValueInDeviceAsync(EUnitType unit, EAxis axis, float value, bool isRealTime,
            bool isValid)
        {
            if (!isRealTime || !isValid)
                return;

            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);

            switch (unit)
            {
                case EUnitType.Current:
                    await Task.Factory.StartNew(() => { controller.WriteInputSignalCurrent(axis, value); },
                        TaskCreationOptions.AttachedToParent);
                    break;
                case EUnitType.Angle:
                    await Task.Factory.StartNew(() => { controller.WriteInputSignalAngle(axis, value); },
                        TaskCreationOptions.AttachedToParent);
                    break;
                case EUnitType.OpticalFeedback:
                    await Task.Factory.StartNew(() => { controller.WriteInputSignalOpticalFeedback(axis, value); },
                        TaskCreationOptions.AttachedToParent);
                    break;
            }

            await Task.Factory.StartNew(
                () => { controller.ChangeActiveInputStageSystem(axis: axis, EmrE2InputStageSystems.UsbUart); },
                TaskCreationOptions.AttachedToParent);
        }

        /// <summary>
        /// Declared async void, so callers cannot await the control-mode check, unlike the
        /// Task-returning version in the arbitrary-vector executor.
        /// </summary>
        public async void NotifyIfWrongControlMode(EUnitType selectedOption)
        {
            await CheckControlMode(selectedOption, _productControllersHolder.GetController(WidgetId.ElectronicId));
        }

        /// <summary>
        /// State-only counterpart of ChangeValueInDeviceAsync that dispatches the set action for
        /// the given unit; any other unit dispatches nothing.
        /// </summary>
        public void ChangeValueInState(EUnitType unit, EAxis axis, float value)
        {
            switch (unit)
            {
                case EUnitType.Current:
                    Dispatch(new InputSignalUsbUartCurrentSetAction(WidgetId, value, axis));
                    break;
                case EUnitType.Angle:
                    Dispatch(new InputSignalUsbUartAngleSetAction(WidgetId, value, axis));
                    break;
                case EUnitType.OpticalFeedback:
                    Dispatch(new InputSignalUsbUartOpticalFeedbackSetAction(WidgetId, value, axis));
                    break;
            }
        }
    }
}
