/*
 * Connects the arbitrary-vector input-signal widget to the state store and the device controller
 * for one electronic. Each device operation fetches the controller for WidgetId.ElectronicId from
 * the injected holder and runs the blocking controller calls on thread-pool tasks. State changes
 * go through Dispatch with actions keyed by WidgetId. Write paths that also select ArbitraryVector
 * as the active input stage system start both calls together, with no order between them.
 * Real-time flags decide whether an edit reaches the device or stays in state only.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using GeneralModuleCore.Dtos;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Mvvm.Platform;
using GeneralModuleUi.Redux;
using MrE2Module.Holders;
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2Module.Mvvm.Views.InputSignalStage;
using MrE2Module.Redux.Actions.InputSignal;
using MrE2ModuleSdk.Device;
using MrE2ModuleSdk.Dto;
using Unity;

namespace MrE2Module.Mvvm.ViewExecutors.InputSignalStage
{
    public class InputSignalArbitraryVectorViewExecutor
        : AbstractSpecificAxisViewExecutor<InputSignalArbitraryVectorModel>,
            IInputSignalArbitraryVectorViewExecutor
    {
        /// <summary>
        /// Filled by Unity property injection through the setter below; every device method
        /// dereferences it, so it must be set before any of them runs.
        /// </summary>
        private IMrE2ForMr15Dash30DeviceControllerHolder _productControllersHolder;

        [Dependency]
        public IMrE2ForMr15Dash30DeviceControllerHolder ProductControllersHolder
        {
            set => _productControllersHolder = value;
        }

        /// <summary>
        /// Starting model is stopped, with sample frequency 0, real-time input off and unit
        /// Current, until GetValuesFromDevice or dispatched actions replace it.
        /// </summary>
        public override void PostConstructor()
        {
            Model = new InputSignalArbitraryVectorModel(
                isRunning: false,
                sampleFrequency: 0,
                isRealTimeInputEnabled: false,
                unit: EUnitType.Current);
        }

        /// <summary>
        /// Pushes the whole configuration as four parallel tasks: selecting ArbitraryVector, the
        /// running flag, the sample rate, and the unit taken from Model.Unit rather than from a
        /// parameter. WhenAll waits for all four and rethrows any failure afterwards.
        /// </summary>
        public async Task SetToDevice(EAxis axis, bool running, float sampleFrequency)
        {
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);

            await Task.WhenAll(new List<Task>
            {
                Task.Run(() =>
                {
                    controller.ChangeActiveInputStageSystem(axis: axis, EmrE2InputStageSystems.ArbitraryVector);
                }),
                Task.Run(() => { controller.WriteInputSignalArbitraryVectorRunning(axis, running: running); }),
                Task.Run(() =>
                {
                    controller.WriteInputSignalArbitraryVectorSampleRate(axis, sampleFrequency: sampleFrequency);
                }),
                Task.Run(() => { controller.WriteInputSignalArbitraryVectorUnit(axis, Model.Unit); }),
            });
        }

        /// <summary>
        /// Only the widget id goes into the action; the axis argument is not used.
        /// </summary>
        public void ToggleEditVisibility(EAxis axis)
        {
            Dispatch(new InputSignalArbitraryVectorToggleEditAction(WidgetId));
        }

        /// <summary>
        /// Writes the rate only when real-time input is on and the value passed validation;
        /// otherwise it returns at once and the device is left untouched. The rate write and the
        /// stage-system switch start together, unordered.
        /// </summary>
        public async Task ChangeSampleFrequencyDevice(EAxis axis, float value, bool isRealTime, bool isValid)
        {
            if (!isRealTime || !isValid)
                return;

            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);

            await Task.WhenAll(new List<Task>
            {
                Task.Factory.StartNew(
                    () =>
                    {
                        controller.WriteInputSignalArbitraryVectorSampleRate(axis, sampleFrequency: value);
                    }, TaskCreationOptions.AttachedToParent),
                Task.Factory.StartNew(
                    () =>
                    {
                        controller.ChangeActiveInputStageSystem(axis: axis, EmrE2InputStageSystems.ArbitraryVector);
                    }, TaskCreationOptions.AttachedToParent),
            });
        }

        public void ChangeSampleFrequencyState(EAxis axis, float value)
        {
            Dispatch(new InputSignalArbitraryVectorChangeFrequencyAction(WidgetId, axis: axis, frequency: value));
        }

        /// <summary>
        /// Reads the running flag, sample rate and unit for the current Axis one after another,
        /// each awaited before the next starts. It then dispatches all three actions in one call,
        /// so state changes only after every read succeeds.
        /// </summary>
        public override async Task GetValuesFromDevice()
        {
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);

            var setRunning =
                new InputSignalArbitraryVectorToggleRunningAction(WidgetId, axis: Axis,
                    isRunning: await Task.Run(() => controller.ReadInputSignalArbitraryVectorRunning(Axis)));
            var setSampleFrequency =
                new InputSignalArbitraryVectorChangeFrequencyAction(WidgetId, axis: Axis,
                    frequency: await Task.Run((() => controller.ReadInputSignalArbitraryVectorSampleRate(Axis))));

            var setUnit =
                new InputSignalArbitraryVectorSetUnitAction(WidgetId, axis: Axis,
                    unitEnum: await Task.Run(() => controller.ReadInputSignalArbitraryVectorUnit(Axis)));

            Dispatch(setRunning, setSampleFrequency, setUnit);
        }

        /// <summary>
        /// State is updated first; the device is switched only in real-time mode, so with real-time
        /// off the change lives in state alone.
        /// </summary>
        public async Task ToggleRunning(EAxis axis, bool isRunning, bool isRealTime)
        {
            Dispatch(new InputSignalArbitraryVectorToggleRunningAction(WidgetId, axis, isRunning));

            if (isRealTime)
                await ToggleArbitraryVectorDevice(axis, isRunning);
        }

        /// <summary>
        /// Reads the device's lower bound for the sample rate on the given axis, off the UI thread;
        /// the maximum method below mirrors it.
        /// </summary>
        public async Task<float> GetMinimalSampleFrequencyFromDevice(EAxis axis)
        {
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);
            return await Task.Run(() => controller.ReadInputSignalArbitraryVectorMinimumSamplingRate(axis));
        }

        public async Task<float> GetMaximalSampleFrequencyFromDevice(EAxis axis)
        {
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);
            return await Task.Run(() => controller.ReadInputSignalArbitraryVectorMaximumSamplingRate(axis));
        }

        /// <summary>
        /// In real-time mode the unit is written to the device before the state action; if that
        /// write throws, the dispatch is skipped and state keeps the old unit.
        /// </summary>
        public async Task UnitChanged(EUnitType selectedOption, bool isRealTimeInputEnabled)
        {
            if (isRealTimeInputEnabled)
            {
                var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);
                await Task.Run(() => { controller.WriteInputSignalArbitraryVectorUnit(Axis, selectedOption); });
            }

            Dispatch(new InputSignalArbitraryVectorSetUnitAction(WidgetId, axis: Axis, unitEnum: selectedOption));
        }

        public async Task NotifyIfWrongControlMode(EUnitType selectedOption)
        {
            await CheckControlMode(selectedOption, _productControllersHolder.GetController(WidgetId.ElectronicId));
        }

        /// <summary>
        /// Activates ArbitraryVector and sets the running flag in parallel; ToggleRunning calls it
        /// for real-time changes.
        /// </summary>
        public async Task ToggleArbitraryVectorDevice(EAxis axis, bool isRunning)
        {
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);

            await Task.WhenAll(new List<Task>
            {
                Task.Run(() =>
                {
                    controller.ChangeActiveInputStageSystem(axis: axis, EmrE2InputStageSystems.ArbitraryVector);
                }),
                Task.Run(() => { controller.WriteInputSignalArbitraryVectorRunning(axis, isRunning); })
            });
        }
    }
}
