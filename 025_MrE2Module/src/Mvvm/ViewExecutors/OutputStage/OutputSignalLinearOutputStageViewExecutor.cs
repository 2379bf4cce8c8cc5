/*
 * Connects one axis of a linear output stage widget to the device controller and the store. Each
 * of the four parameters (current limit, average limit period, average limit sum and cooldown
 * period) has its own device setter, store action and device getter. GetValuesFromDevice fills the
 * model from the device and propagates it. ChangeValueInDeviceAsync and ChangeValueInState each
 * write one parameter to a single target, and ChangeValueInDeviceAndState does both. The
 * controller holder must be injected before any method other than PostConstructor runs.
 */
using System;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Redux;
using MrE2Module.Holders;
using MrE2Module.Mvvm.Models.OutputStage;
using MrE2Module.Redux.Actions.OutputSignal;
using MrE2ModuleSdk.Device;
using MrE2ModuleSdk.Dto;
using Prism.Ioc;
using System.Threading.Tasks;
using Unity;

namespace MrE2Module.Mvvm.ViewExecutors.OutputStage
{
    public class OutputSignalLinearOutputStageViewExecutor
        : AbstractSpecificAxisViewExecutor<OutputSignalLinearOutputStageModel>,
            IOutputSignalLinearOutputStageViewExecutor
    {
        /// <summary>
        /// Assigned by Unity property injection, and null until then. Every device method
        /// dereferences it.
        /// </summary>
        private IMrE2ForMr15Dash30DeviceControllerHolder _productControllersHolder;

        [Dependency]
        public IMrE2ForMr15Dash30DeviceControllerHolder ProductControllersHolder
        {
            set => _productControllersHolder = value;
        }

        public override void PostConstructor()
        {
            // Starts all four limits at zero and ChangeForbidden at false until a device read
            // replaces them.
            Model = new OutputSignalLinearOutputStageModel(
                0,
                0,
                0,
                0,
                false
            );
        }

        /// <summary>
        /// Does nothing unless both flags are true. The device setter receives the executor's Axis.
        /// A command with no case resolves the controller but writes nothing.
        /// </summary>
        public async Task ChangeValueInDeviceAsync(
            EOutputSignalLinearOutputStage command,
            EAxis axis,
            float value,
            bool isRealTime,
            bool isValid
        )
        {
            if (!isRealTime || !isValid)
            {
                return;
            }

            IMrE2ForMr15Dash30DeviceController controller = _productControllersHolder.GetController(WidgetId.ElectronicId);

            switch (command)
            {
                case EOutputSignalLinearOutputStage.CurrentLimit:
                    await Task.Factory.StartNew(
                        () => { controller.WriteLinearOutputStageCurrentLimit(Axis, value); },
                        TaskCreationOptions.AttachedToParent
                    );
                    break;
                case EOutputSignalLinearOutputStage.AverageLimitPeriod:
                    await Task.Factory.StartNew(
                        () => { controller.WriteLinearOutputStageAverageLimitPeriod(Axis, value); },
                        TaskCreationOptions.AttachedToParent
                    );
                    break;
                case EOutputSignalLinearOutputStage.AverageLimitSum:
                    await Task.Factory.StartNew(
                        () => { controller.WriteLinearOutputStageAverageLimitSum(Axis, value); },
                        TaskCreationOptions.AttachedToParent
                    );
                    break;
                case EOutputSignalLinearOutputStage.CooldownPeriod:
                    await Task.Factory.StartNew(
                        () => { controller.WriteLinearOutputStageCooldownPeriod(Axis, value); },
                        TaskCreationOptions.AttachedToParent
                    );
                    break;
            }
        }

        /// <summary>
        /// There is no flag gate here, and the action carries the axis argument.
        /// </summary>
        public void ChangeValueInState(EOutputSignalLinearOutputStage command, EAxis axis, float value)
        {
            switch (command)
            {
                case EOutputSignalLinearOutputStage.CurrentLimit:
                    Dispatch(new OutputSignalLinearOutputStageCurrentLimitSetAction(WidgetId, axis, value));
                    break;
                case EOutputSignalLinearOutputStage.AverageLimitPeriod:
                    Dispatch(new OutputSignalLinearOutputStageAverageLimitPeriodSetAction(WidgetId, axis, value));
                    break;
                case EOutputSignalLinearOutputStage.AverageLimitSum:
                    Dispatch(new OutputSignalLinearOutputStageAverageLimitSumSetAction(WidgetId, axis, value));
                    break;
                case EOutputSignalLinearOutputStage.CooldownPeriod:
                    Dispatch(new OutputSignalLinearOutputStageCooldownPeriodSetAction(WidgetId, axis, value));
                    break;
            }
        }

        /// <summary>
        /// The four reads are awaited one after another, so the total time is the sum of all four.
        /// If a later read throws, the values already assigned stay in the model but are never
        /// propagated.
        /// </summary>
        public override async Task GetValuesFromDevice()
        {
            IMrE2ForMr15Dash30DeviceController controller = _productControllersHolder.GetController(WidgetId.ElectronicId);

            Model.CurrentLimit = await Task.Run(
                () => { return controller.ReadLinearOutputStageCurrentLimit(Axis); }
            );
            Model.AverageLimitPeriod = await Task.Run(() => controller.ReadLinearOutputStageAverageLimitPeriod(Axis));
            Model.CooldownPeriod = await Task.Run(() => controller.ReadLinearOutputStageCooldownPeriod(Axis));
            Model.AverageLimitSum = await Task.Run(() => controller.ReadLinearOutputStageAverageLimitSum(Axis));

            // ChangeForbidden is false only while the model is propagated and true afterwards. If
            // PropagateModelChange throws, it stays false.
            Model.ChangeForbidden = false;
            PropagateModelChange(Model);
            Model.ChangeForbidden = true;
        }

        /// <summary>
        /// The store is updated synchronously first. The device write is started but not awaited,
        /// so this returns before the write completes and its exceptions are not observed here.
        /// </summary>
        public void ChangeValueInDeviceAndState(EOutputSignalLinearOutputStage command, EAxis axis, float value)
        {
            ChangeValueInState(command, axis, value);
            ChangeValueInDeviceAsync(command, axis, value, true, true);
        }
    }
}
