/*
 * Connects one axis of a signal-generator widget to the device controller and to a Redux-style
 * store. On every call, the controller is looked up through the injected holder by the widget's
 * ElectronicId. Device reads become widget actions that are dispatched together. Single-value
 * edits go through ChangeValue, which writes to the device, to the state, or to both, and does
 * nothing unless both its real-time and validity flags are true. Writes of generator values and of
 * the running flag also make the signal generator the axis's active input stage.
 */
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2ModuleSdk.Dto;
using System.Threading.Tasks;
using GeneralModuleUi.Redux;
using MrE2Module.Holders;
using MrE2Module.Redux.Actions.InputSignal;
using Prism.Ioc;
using Unity;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using MrE2ModuleSdk.Device;
using GeneralModuleCore.Dtos;
using System.Collections.Generic;

namespace MrE2Module.Mvvm.ViewExecutors.InputSignalStage
{
    public class InputSignalSignalGeneratorViewExecutor
        : AbstractSpecificAxisViewExecutor<InputSignalSignalGeneratorModel>,
            IInputSignalSignalGeneratorViewExecutor
    {
        /// <summary>
        /// Set only by container injection through the setter below. Every method except
        /// PostConstructor dereferences it, so a call made before injection throws
        /// NullReferenceException.
        /// </summary>
        private IMrE2ForMr15Dash30DeviceControllerHolder _productControllersHolder;

        /// <summary>
        /// Unity property injection: the container assigns the holder after construction. The
        /// property has no getter, so the field is the only way to read it.
        /// </summary>
        [Dependency]
        public IMrE2ForMr15Dash30DeviceControllerHolder ProductControllersHolder
        {
            set => _productControllersHolder = value;
        }

        /// <summary>
        /// Seeds a neutral model so the view has values to bind before any device read. The
        /// waveform shape and unit are their enums' zero values, the numeric values are all zero,
        /// and both flags are false.
        /// </summary>
        public override void PostConstructor()
        {
            Model = new InputSignalSignalGeneratorModel(
                new InputSignalSignalGeneratorAxisModel(default(EWaveformShape), 0, 0, 0, 0
                ),
                false,
                default(EUnitType),
                false
            );
        }

        public override async Task GetValuesFromDevice()
        {
            IMrE2ForMr15Dash30DeviceController controller = _productControllersHolder.GetController(WidgetId.ElectronicId);
            
            // Started on the thread pool but not awaited, so this read overlaps the running-flag
            // read below. values.Result later blocks until it finishes. If the read fails, the
            // fault surfaces there as an AggregateException.
            Task<SignalGeneratorValuesDto> values = Task.Run(
                () => controller.ReadInputSignalSignalGenerator(Axis)
            );
           
            // The running flag is awaited in place, so it is known before any value from the DTO
            // is used.
            IWidgetAction isRunning = new InputSignalSignalGeneratorToggleAction(
                WidgetId,
                await Task.Run(() => controller.ReadInputSignalSignalGeneratorRunning(Axis)),
                Axis
            );
            IWidgetAction amplitude = new InputSignalSignalGeneratorSetAmplitudeAction(WidgetId, Axis, values.Result.Amplitude);
            IWidgetAction offset = new InputSignalSignalGeneratorSetAmplitudeAction(WidgetId, Axis, values.Result.Amplitude);
            
            IWidgetAction frequency = new InputSignalSignalGeneratorSetOffsetAction(WidgetId, Axis, values.Result.Offset);
            IWidgetAction phaseDelay = new InputSignalSignalGeneratorSetFrequencyAction(WidgetId, Axis, values.Result.Frequency);
            IWidgetAction shape = new InputSignalSignalGeneratorSetPhaseDelayAction(WidgetId, Axis, values.Result.PhaseDelay);
            
            IWidgetAction unit = new InputSignalSignalGeneratorSetShapeAction(WidgetId, Axis, (EWaveformShape)values.Result.Shape);
            // The unit comes from a separate controller read, not from the values DTO, and it is
            // read last.
            IWidgetAction deviceUnit = new InputSignalSignalGeneratorSetUnitAction(
                WidgetId,
                await Task.Run(() => controller.ReadInputSignalSignalGeneratorUnit(Axis)),
                Axis
            );
            
            // Dispatch runs only after every read has succeeded, so an exception from any read
            // leaves the store untouched.
            Dispatch(isRunning, amplitude, offset, frequency, phaseDelay, shape, unit, deviceUnit);
        }

        /// <summary>
        /// The store is updated on every call. The device is written only when real-time input is
        /// enabled.
        /// </summary>
        public async Task ToggleRunning(EAxis axis, bool isRunning, bool isRealTimeInputEnabled)
        {
            Dispatch(new InputSignalSignalGeneratorToggleAction(WidgetId, isRunning, Axis));

            if (isRealTimeInputEnabled)
            {
                await ToggleSignalGeneratorRunningDevice(axis, isRunning);
            }
        }

        /// <summary>
        /// Returns void, so callers cannot await it or catch its exceptions. It hands the
        /// base-class check the controller for this widget's device.
        /// </summary>
        public async void NotifyIfWrongControlMode(EUnitType selectedOption)
        {
            await CheckControlMode(
                selectedOption, 
                _productControllersHolder.GetController(WidgetId.ElectronicId)
            );
        }

        public async Task SetToDevice(bool isRunning, InputSignalSignalGeneratorAxisModel axisModel)
        {
            await StartExecution(axisModel, isRunning);
        }

        /// <summary>
        /// Device-only target: the store is not updated here. A false isRealTime or isValid makes
        /// the call a no-op.
        /// </summary>
        public async Task ChangeValueInDeviceAsync(
            EInputSignalSignalGenerator command,
            EAxis axis,
            object value,
            bool isRealTime,
            bool isValid
        )
        {
            await ChangeValue(command, axis, value, EWriteTargets.Device, isRealTime, isValid);
        }

        /// <summary>
        /// The flags take their defaults of true, so the value always reaches the store and the
        /// device is never touched.
        /// </summary>
        public async Task ChangeValueInState(EInputSignalSignalGenerator command, EAxis axis, object value)
        {
            await ChangeValue(command, axis, value, EWriteTargets.State);
        }

        /// <summary>
        /// Pushes a whole axis model. The unit write uses Model.Unit, not axisModel. The unit
        /// write, the DTO write (which carries the running flag), the stage switch and the five
        /// state updates run concurrently, so their relative order is not fixed. The toggle action
        /// is dispatched only after all of them finish. If any of them fails, Task.WhenAll rethrows
        /// and the toggle is skipped.
        /// </summary>
        private async Task StartExecution(InputSignalSignalGeneratorAxisModel axisModel, bool isRunning)
        {
            IMrE2ForMr15Dash30DeviceController controller = _productControllersHolder.GetController(WidgetId.ElectronicId);

            await Task.WhenAll(new List<Task>
            {
                Task.Run(() => controller.WriteInputSignalSignalGeneratorUnit(Axis, Model.Unit)),
                Task.Run(() => controller.WriteInputSignalSignalGenerator(
                    new SignalGeneratorValuesDto(
                        axisModel.Amplitude,
                        axisModel.Frequency,
                        axisModel.Offset,
                        axisModel.PhaseDelay,
                        (int)axisModel.Shape,
                        isRunning
                    ), Axis
                )),
                
                Task.Run(() => controller.ChangeActiveInputStageSystem(Axis, EmrE2InputStageSystems.InputStageSignalGenerator)),
                WriteValuesOnAxis(Axis, axisModel)
            });
            
            Dispatch(new InputSignalSignalGeneratorToggleAction(WidgetId, isRunning, Axis));
        }

        /// <summary>
        /// Every entry targets State only, so each call just dispatches a setter action.
        /// WriteToState unboxes the four numeric values with (float), which succeeds only when the
        /// axis model's properties box as float.
        /// </summary>
        private async Task WriteValuesOnAxis(EAxis axis, InputSignalSignalGeneratorAxisModel axisModel)
        {
            await Task.WhenAll(new List<Task>
            {
                ChangeValue(EInputSignalSignalGenerator.Shape, axis, axisModel.Shape, EWriteTargets.State),
                ChangeValue(EInputSignalSignalGenerator.Amplitude, axis, axisModel.Amplitude, EWriteTargets.State),
                ChangeValue(EInputSignalSignalGenerator.Frequency, axis, axisModel.Frequency, EWriteTargets.State),
                ChangeValue(EInputSignalSignalGenerator.Offset, axis, axisModel.Offset, EWriteTargets.State),
                ChangeValue(EInputSignalSignalGenerator.PhaseDelay, axis, axisModel.PhaseDelay, EWriteTargets.State),
            });
        }

        /// <summary>
        /// Both device writes run concurrently, so the device may see the running flag before or
        /// after the stage switch.
        /// </summary>
        private async Task ToggleSignalGeneratorRunningDevice(EAxis axis, bool isRunning)
        {
            IMrE2ForMr15Dash30DeviceController controller = _productControllersHolder.GetController(WidgetId.ElectronicId);

            await Task.WhenAll(
                new List<Task>
                {
                    Task.Run(() => controller.ChangeActiveInputStageSystem(axis, EmrE2InputStageSystems.InputStageSignalGenerator)),
                    Task.Run(() =>controller.WriteInputSignalSignalGeneratorRunning(axis, isRunning))
                }
            );
        }

        /// <summary>
        /// When both targets apply, the device is written before the state. If the device write
        /// throws, the store keeps its old value. For example, target StateAndDevice with isValid
        /// false returns at once, and neither the device nor the store changes.
        /// </summary>
        private async Task ChangeValue(
            EInputSignalSignalGenerator command,
            EAxis axis,
            object value,
            EWriteTargets target,
            bool isRealTime = true,
            bool isValid = true
        )
        {
            if (!isRealTime || !isValid)
            {
                return;
            }

            IMrE2ForMr15Dash30DeviceController controller = _productControllersHolder.GetController(WidgetId.ElectronicId);

            if (target == EWriteTargets.Device || target == EWriteTargets.StateAndDevice)
            {
                await WriteToDevice(command, axis, value, controller);
            }

            if (target == EWriteTargets.State || target == EWriteTargets.StateAndDevice)
            {
                WriteToState(command, axis, value);
            }
        }

        /// <summary>
        /// Each numeric case unboxes value as float, so a boxed double or int throws
        /// InvalidCastException. A command with no case dispatches nothing.
        /// </summary>
        private void WriteToState(EInputSignalSignalGenerator command, EAxis axis, object value)
        {
            switch (command)
            {
                case EInputSignalSignalGenerator.Amplitude:
                    Dispatch(new InputSignalSignalGeneratorSetAmplitudeAction(WidgetId, axis, (float)value));
                    break;
                case EInputSignalSignalGenerator.Offset:
                    Dispatch(new InputSignalSignalGeneratorSetOffsetAction(WidgetId, axis, (float)value));
                    break;
                case EInputSignalSignalGenerator.Frequency:
                    Dispatch(new InputSignalSignalGeneratorSetFrequencyAction(WidgetId, axis, (float)value));
                    break;
                case EInputSignalSignalGenerator.PhaseDelay:
                    Dispatch(new InputSignalSignalGeneratorSetPhaseDelayAction(WidgetId, axis, (float)value));
                    break;
                case EInputSignalSignalGenerator.Shape:
                    Dispatch(new InputSignalSignalGeneratorSetShapeAction(WidgetId, axis, (EWaveformShape)value));
                    break;
            }
        }

        /// <summary>
        /// Each case runs a single controller setter on a pool thread and awaits it. The Shape case
        /// unboxes value as int and then converts it to the enum, whereas WriteToState unboxes
        /// Shape directly to EWaveformShape.
        /// </summary>
        private static async Task WriteToDevice(
            EInputSignalSignalGenerator command,
            EAxis axis,
            object value,
            IMrE2ForMr15Dash30DeviceController controller
        )
        {
            switch (command)
            {
                case EInputSignalSignalGenerator.Amplitude:
                    await Task.Factory.StartNew(
                        () => { controller.WriteInputSignalSignalGeneratorAmplitude(axis, (float)value); },
                        TaskCreationOptions.AttachedToParent
                    );
                    break;
                case EInputSignalSignalGenerator.Offset:
                    await Task.Factory.StartNew(
                        () => { controller.WriteInputSignalSignalGeneratorOffset(axis, (float)value); },
                        TaskCreationOptions.AttachedToParent
                    );
                    break;
                case EInputSignalSignalGenerator.Frequency:
                    await Task.Factory.StartNew(
                        () => { controller.WriteInputSignalSignalGeneratorFrequency(axis, (float)value); },
                        TaskCreationOptions.AttachedToParent
                    );
                    break;
                case EInputSignalSignalGenerator.PhaseDelay:
                    await Task.Factory.StartNew(
                        () => { controller.WriteInputSignalSignalGeneratorPhaseDelay(axis, (float)value); },
                        TaskCreationOptions.AttachedToParent
                    );
                    break;
                case EInputSignalSignalGenerator.Shape:
                    await Task.Factory.StartNew(
                        () => { controller.WriteInputSignalSignalGeneratorShape(axis, (EWaveformShape)((int)value)); },
                        TaskCreationOptions.AttachedToParent
                    );
                    break;
            }
            
            // Runs after the setter for every command, including one that no case matched, so the
            // signal generator ends up as the active input stage either way.
            await Task.Factory.StartNew(
                () =>
                {
                    controller.ChangeActiveInputStageSystem(axis, EmrE2InputStageSystems.InputStageSignalGenerator);
                },
                TaskCreationOptions.AttachedToParent
            );
        }

        /// <summary>
        /// In real-time mode the device write is awaited before the dispatch, so a failed write
        /// skips the state update. In offline mode only the store changes. Unlike the value
        /// writers, this does not switch the active input stage.
        /// </summary>
        public async Task UnitChanged(EUnitType selectedOption, bool isRealTime)
        {
            if (isRealTime)
            {
                IMrE2ForMr15Dash30DeviceController controller = _productControllersHolder.GetController(WidgetId.ElectronicId);
                    await Task.Run(() => controller.WriteInputSignalSignalGeneratorUnit(Axis, selectedOption));
            }

            Dispatch(new InputSignalSignalGeneratorSetUnitAction(WidgetId, selectedOption, Axis));
        }
    }
}
