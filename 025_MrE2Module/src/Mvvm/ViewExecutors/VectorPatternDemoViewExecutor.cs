/*
 * Runs a looping scale-ramp and signal-generator pattern on the X and Y axes of a device on a
 * background task, and puts the device back afterwards. StartDemo snapshots, for each axis, offset
 * and scale, signal generator settings, input stage, generator running flag, control mode and unit
 * into _mrE2LastStateBeforeDemo. It then starts the loop and dispatches the toggle action.
 * StopDemo cancels the loop, waits for it to end, dispatches the same toggle and writes the
 * snapshot back. StartDemo must run before StopDemo, because StopDemo uses the token source, task
 * and snapshot that StartDemo sets.
 */
using System.Threading;
using System.Threading.Tasks;
using GeneralModuleCore.Dtos;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Redux;
using MrE2Module.Holders;
using MrE2Module.Mvvm.Models;
using MrE2Module.Mvvm.Models.InputConditioningStage;
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2Module.Redux.Actions;
using MrE2ModuleSdk.Device;
using MrE2ModuleSdk.Dto;
using Unity;

namespace MrE2Module.Mvvm.ViewExecutors
{
    public class VectorPatternDemoViewExecutor : AbstractWidgetViewExecutor<VectorPatternDemoModel>, IVectorPatternDemoViewExecutor

    {
        public VectorPatternDemoViewExecutor()
        {
        }

        /// <summary>
        /// The controller holder is injected through a set-only property and read only through this
        /// field.
        /// </summary>
        private IMrE2ForMr15Dash30DeviceControllerHolder _productControllersHolder;

        [Dependency]
        public IMrE2ForMr15Dash30DeviceControllerHolder ProductControllersHolder
        {
            set { _productControllersHolder = value; }
        }

        private CancellationTokenSource _cts;

        private Task _demoTask;

        public override void PostConstructor()
        {
            base.Model = new VectorPatternDemoModel(false);
        }

        public void StartDemo()
        {
            // The snapshot is taken before the task starts, so none of the loop's writes can leak
            // into the state restored later.
            SaveLastStateOfDevice();

            _cts = new CancellationTokenSource();
            // LongRunning suits a loop that blocks on sleeps and waits for its whole life. The
            // token is also passed to StartNew, so a task cancelled before it begins never runs
            // the loop.
            _demoTask = Task.Factory.StartNew(VectorPatternDemoLoop, _cts.Token,
                TaskCreationOptions.LongRunning, TaskScheduler.Current);

            // StopDemo dispatches this same action, so each start and stop pair up on the demo
            // toggle in the store.
            base.Dispatch(new ToggleVectorPatternDemoAction());
        }

        private void SaveLastStateOfDevice()
        {
            var controller = _productControllersHolder.GetController(base.WidgetId.ElectronicId);

            var xOffsetAndScale = GetOffsetAndScaleAxisValues(controller, EAxis.X);
            var yOffsetAndScale = GetOffsetAndScaleAxisValues(controller, EAxis.Y);

            var xSignalGenerator = GetSignalGeneratorAxisValues(controller, EAxis.X);
            var ySignalGenerator = GetSignalGeneratorAxisValues(controller, EAxis.Y);

            _mrE2LastStateBeforeDemo = new MrE2CurrentStateBeforeDemo(
                new MrE2CurrentStateForAxis(xOffsetAndScale,
                    xSignalGenerator,
                    controller.ReadActiveInputStageSystem(EAxis.X), 
                    controller.ReadInputSignalSignalGeneratorRunning(EAxis.X),
                    controller.ReadActiveControlModeStageSystem(EAxis.X),
                    controller.ReadInputSignalSignalGeneratorUnit(EAxis.X)), 
                new MrE2CurrentStateForAxis(yOffsetAndScale,
                    ySignalGenerator,
                    controller.ReadActiveInputStageSystem(EAxis.Y), 
                    controller.ReadInputSignalSignalGeneratorRunning(EAxis.Y),
                    controller.ReadActiveControlModeStageSystem(EAxis.Y),
                    controller.ReadInputSignalSignalGeneratorUnit(EAxis.Y))
            );
        }

        private static InputSignalSignalGeneratorAxisModel GetSignalGeneratorAxisValues(
            IMrE2ForMr15Dash30DeviceController controller, EAxis axis)
        {
            // The fourth constructor argument is fixed at 0 rather than read from the device, and
            // SetSignalGeneratorParameters never writes it back.
            return new InputSignalSignalGeneratorAxisModel(
                controller.ReadInputSignalSignalGeneratorShape(axis),
                controller.ReadInputSignalSignalGeneratorFrequency(axis),
                controller.ReadInputSignalSignalGeneratorAmplitude(axis),
                0,
                controller.ReadInputSignalSignalGeneratorPhaseDelay(axis));
        }

        private static InputConditioningOffsetAndScalingAxisModel GetOffsetAndScaleAxisValues(
            IMrE2ForMr15Dash30DeviceController controller, EAxis axis)
        {
            return new InputConditioningOffsetAndScalingAxisModel(
                controller.ReadInputConditioningOffsetAndScaleOffset(axis),
                controller.ReadInputConditioningOffsetAndScaleScale(axis));
        }

        public void StopDemo()
        {
            // Cancellation only sets the token. The loop sees it at its next check, either between
            // phases, on a ramp step, or when a 1 s or 10 s wait returns early.
            _cts.Cancel();
            try
            {
                // Any exception from the loop, including one raised when the task was cancelled
                // before it started, comes wrapped in an AggregateException. It is discarded so
                // that the toggle and the restore still run.
                _demoTask.Wait();
            }
            catch (System.AggregateException)
            {
            }
            base.Dispatch(new ToggleVectorPatternDemoAction());
            // The restore runs only after the task has ended, so the loop cannot overwrite the
            // restored values.
            RecoverStateBeforeDemo();
        }

        private MrE2CurrentStateBeforeDemo _mrE2LastStateBeforeDemo;

        private void RecoverStateBeforeDemo()
        {
            var controller = _productControllersHolder.GetController(base.WidgetId.ElectronicId);

            // The saved values go back in a fixed order: scale and offset, then generator
            // parameters, then the running flags, input stages, control modes and units.
            SetScaleAndOffset(controller, EAxis.X, _mrE2LastStateBeforeDemo.StateForAxisX.OffsetAndScaleAxis);
            SetScaleAndOffset(controller, EAxis.Y, _mrE2LastStateBeforeDemo.StateForAxisY.OffsetAndScaleAxis);

            SetSignalGeneratorParameters(controller, EAxis.X, _mrE2LastStateBeforeDemo.StateForAxisX.SignalGeneratorAxis);
            SetSignalGeneratorParameters(controller, EAxis.Y, _mrE2LastStateBeforeDemo.StateForAxisY.SignalGeneratorAxis);

            controller.WriteInputSignalSignalGeneratorRunning(EAxis.X,
                _mrE2LastStateBeforeDemo.StateForAxisX.InputSignalGeneratorRunning);
            controller.WriteInputSignalSignalGeneratorRunning(EAxis.Y,
                _mrE2LastStateBeforeDemo.StateForAxisY.InputSignalGeneratorRunning);


            controller.ChangeActiveInputStageSystem(EAxis.X,
                _mrE2LastStateBeforeDemo.StateForAxisX.ActiveInputStageSystem);
            controller.ChangeActiveInputStageSystem(EAxis.Y,
                _mrE2LastStateBeforeDemo.StateForAxisY.ActiveInputStageSystem);

            controller.ChangeActiveControlModeStageSystem(
                _mrE2LastStateBeforeDemo.StateForAxisX.ControlMode, EAxis.X);
            controller.ChangeActiveControlModeStageSystem(
                _mrE2LastStateBeforeDemo.StateForAxisY.ControlMode, EAxis.Y);
            controller.WriteInputSignalSignalGeneratorUnit(EAxis.X,
                _mrE2LastStateBeforeDemo.StateForAxisX.UnitTypeType);
            controller.WriteInputSignalSignalGeneratorUnit(EAxis.Y,
                _mrE2LastStateBeforeDemo.StateForAxisY.UnitTypeType);
        }

        private void SetSignalGeneratorParameters(IMrE2ForMr15Dash30DeviceController controller, EAxis axis,
            InputSignalSignalGeneratorAxisModel model)
        {
            controller.WriteInputSignalSignalGeneratorShape(axis, model.Shape);
            controller.WriteInputSignalSignalGeneratorAmplitude(axis, model.Amplitude);
            controller.WriteInputSignalSignalGeneratorFrequency(axis, model.Frequency);
            controller.WriteInputSignalSignalGeneratorPhaseDelay(axis, model.PhaseDelay);
        }

        private void SetScaleAndOffset(IMrE2ForMr15Dash30DeviceController controller, EAxis axis,
            InputConditioningOffsetAndScalingAxisModel model)
        {
            controller.WriteInputConditioningOffsetAndScaleOffset(axis, model.Offset);
            controller.WriteInputConditioningOffsetAndScaleScale(axis, model.Scale);
        }

        /// <summary>
        /// One cycle resets scale and offset, selects Disp mode and electrical input, ramps scale
        /// up, waits 1 s, ramps down, then runs the signal generator for 10 s. Cancellation is
        /// checked between phases and inside the ramps, and the 1 s and 10 s waits end early on
        /// cancellation.
        /// </summary>
        private void VectorPatternDemoLoop()
        {
            // The controller is resolved once per demo run and used for every cycle.
            var controller = _productControllersHolder.GetController(base.WidgetId.ElectronicId);

            while (!_cts.IsCancellationRequested)
            {
                SetScaleAndOffsetToDefault(controller);

                controller.ChangeActiveControlModeStageSystem(EMrE2ControlModeSystems.Disp, EAxis.X);
                controller.ChangeActiveControlModeStageSystem(EMrE2ControlModeSystems.Disp, EAxis.Y);

                controller.ChangeActiveInputStageSystem(EAxis.X, EmrE2InputStageSystems.ElectricalInput);
                controller.ChangeActiveInputStageSystem(EAxis.Y, EmrE2InputStageSystems.ElectricalInput);

                // The upward ramp covers steps 0 to 499, so the scale goes from 0 to 9.98 in steps
                // of 0.02. With 5 ms sleeps this takes at least 2.5 s.
                VectorPatternDemoSizeChange(controller, 0, step => step < 500, step => step + 1);
                if (_cts.IsCancellationRequested)
                {
                    break;
                }

                // WaitOne returns early when the token is cancelled. The downward ramp then stops
                // at its first step and the break below ends the loop.
                _cts.Token.WaitHandle.WaitOne(1000);

                // The downward ramp starts at 500 and includes 0, so it makes 501 writes from
                // scale 10.0 down to 0.
                VectorPatternDemoSizeChange(controller, 500, step => step >= 0, step => step - 1);
                if (_cts.IsCancellationRequested)
                {
                    break;
                }

                SignalGeneratorPattern(controller);
                // After this wait, the while condition decides whether a new cycle starts. The
                // generator is left running, and StopDemo's restore writes the saved running flag
                // back.
                _cts.Token.WaitHandle.WaitOne(10000);
            }
        }

        private void SignalGeneratorPattern(IMrE2ForMr15Dash30DeviceController controller)
        {
            // The downward ramp leaves the scale at 0, so it goes back to 1 before the generator
            // is switched in.
            controller.WriteInputConditioningOffsetAndScaleScale(EAxis.X, 1);
            controller.WriteInputConditioningOffsetAndScaleScale(EAxis.Y, 1);

            controller.ChangeActiveInputStageSystem(EAxis.X, EmrE2InputStageSystems.InputSignalGenerator);
            controller.ChangeActiveInputStageSystem(EAxis.Y, EmrE2InputStageSystems.InputSignalGenerator);

            // The unit is set before the generator parameters, and the parameters are written
            // while both generators are still off.
            controller.WriteInputSignalSignalGeneratorUnit(EAxis.X, EUnitType.AngleArcSecond);
            controller.WriteInputSignalSignalGeneratorUnit(EAxis.Y, EUnitType.AngleArcSecond);

            // The arguments are shape, frequency, amplitude, an unused 0 and phase delay. So X
            // runs a sine at frequency 18 and Y a sine at frequency 20, both at amplitude 0.05,
            // with Y at phase delay 180.
            SetSignalGeneratorParameters(controller, EAxis.X, 
                new InputSignalSignalGeneratorAxisModel(EWaveformShape.Sin, 18, 0.05f, 0, 0));
            SetSignalGeneratorParameters(controller, EAxis.Y, 
                new InputSignalSignalGeneratorAxisModel(EWaveformShape.Sin, 20, 0.05f, 0, 180));

            controller.WriteInputSignalSignalGeneratorRunning(EAxis.X, true);
            controller.WriteInputSignalSignalGeneratorRunning(EAxis.Y, true);
        }

        private void VectorPatternDemoSizeChange(
            IMrE2ForMr15Dash30DeviceController controller,
            int initial, 
            System.Func<int, bool> condition,
            System.Func<int, int> iteration)
        {
            // The loop is a generic ramp driven by the caller's start value, condition and step
            // function. Each step checks cancellation, writes the same size to both axes and
            // sleeps 5 ms.
            for (var i = initial; condition(i); i = iteration(i))
            {
                if (_cts.IsCancellationRequested)
                {
                    break;
                }

                // The scale is the step times 0.02, so step 250 gives 5.0.
                var size = i * 0.02f;
                controller.WriteInputConditioningOffsetAndScaleScale(EAxis.X, size);
                controller.WriteInputConditioningOffsetAndScaleScale(EAxis.Y, size);
                System.Threading.Thread.Sleep(5);
            }
        }

        private void SetScaleAndOffsetToDefault(IMrE2ForMr15Dash30DeviceController controller)
        {
            controller.WriteInputConditioningOffsetAndScaleScale(EAxis.X, 1);
            controller.WriteInputConditioningOffsetAndScaleScale(EAxis.Y, 1);
            // Each cycle starts from these fixed per-axis offsets and a scale of 1.
            controller.WriteInputConditioningOffsetAndScaleOffset(EAxis.X, -0.02f);
            controller.WriteInputConditioningOffsetAndScaleOffset(EAxis.Y, 0.0035f);
        }
    }
}
