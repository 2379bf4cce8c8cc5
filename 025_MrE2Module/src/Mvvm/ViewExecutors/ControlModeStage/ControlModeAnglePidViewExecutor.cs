using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;
using MrE2Module.Holders;
using MrE2Module.Mvvm.Models.ControlModeStage;
using MrE2Module.Redux.Actions.ControlMode;
using MrE2ModuleSdk.Device;
using MrE2ModuleSdk.Dto;
using Unity;
using Localization = MrE2Module.Resources.Localization.Localization;

namespace MrE2Module.Mvvm.ViewExecutors.ControlModeStage
{
    public class ControlModeAnglePidViewExecutor
        : AbstractSpecificAxisViewExecutor<ControlModeAnglePidModel>, IControlModeAnglePidViewExecutor
    {
        /// <summary>
        /// Filled by Unity property injection through the write-only setter below; used to look up
        /// the controller for this widget's electronic id.
        /// </summary>
        private IMrE2ForMr15Dash30DeviceControllerHolder _productControllersHolder;

        [Dependency]
        public IMrE2ForMr15Dash30DeviceControllerHolder ProductControllersHolder
        {
            set => _productControllersHolder = value;
        }

        /// <summary>
        /// Seeds the model with three zeros until the device is read.
        /// </summary>
        public override void PostConstructor()
        {
            Model = new ControlModeAnglePidModel(0f, 0f, 0f);
        }

        /// <summary>
        /// Changes only the local model and propagates it; the device is written in SetValues.
        /// </summary>
        public void ChangeCutOffFrequencyValueInState(float value)
        {
            Model.CutOffFrequency = value;
            PropagateModelChange(Model);
        }

        public async Task SetValues(float pGainValue, float iGainValue, float dGainValue, float cutOffFrequency,
            bool isValid)
        {
            // Invalid input ends the call with no device access and no state change.
            if (!isValid) return;

            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);

            // Each read is awaited before the next starts, so the four reads run one after another
            // on the thread pool.
            var dGainDevice = await Task.Run(() => controller.ReadControlModeAnglePidDGain(Axis));
            var pGainDevice = await Task.Run(() => controller.ReadControlModeAnglePidPGain(Axis));
            var iGainDevice = await Task.Run(() => controller.ReadControlModeAnglePidIGain(Axis));
            var cutOffFrequencyDevice = await Task.Run(() => controller.ReadControlModeAnglePidCutOffFrequency(Axis));

            // A difference above 0.0001 in any of the four values counts as a change. For example,
            // device P 1.2 against entered 1.25 differs by 0.05 and triggers the prompt.
            if (Math.Abs(dGainDevice - dGainValue) > .0001 ||
                Math.Abs(pGainDevice - pGainValue) > .0001 ||
                Math.Abs(iGainDevice - iGainValue) > .0001 ||
                Math.Abs(cutOffFrequencyDevice - cutOffFrequency) > .0001)
            {
                // On Yes, the four writes start together and are awaited as a group, so their
                // order on the device is not fixed.
                if (IsChangeAllowed())
                {
                    await Task.WhenAll(new List<Task>
                    {
                        Task.Run(() => controller.WriteControlModeAnglePidPGain(Axis, pGainValue)),
                        Task.Run(() => controller.WriteControlModeAnglePidIGain(Axis, iGainValue)),
                        Task.Run(() => controller.WriteControlModeAnglePidDGain(Axis, dGainValue)),
                        Task.Run(() => controller.WriteControlModeAnglePidCutOffFrequency(Axis, cutOffFrequency)),
                    });
                }
                else
                {
                    // On No, the entered values are replaced by the device values, so the state
                    // that follows matches the device.
                    pGainValue = pGainDevice;
                    dGainValue = dGainDevice;
                    iGainValue = iGainDevice;
                    cutOffFrequency = cutOffFrequencyDevice;
                }
            }

            // The flag is lowered while the cut-off frequency and the three gain actions are
            // applied, then raised again.
            Model.ChangeForbidden = false;
            Model.CutOffFrequency = cutOffFrequency;
            Dispatch(new ControlModeAnglePidPGainChangedAction(WidgetId, Axis, pGainValue));
            Dispatch(new ControlModeAnglePidIGainChangedAction(WidgetId, Axis, iGainValue));
            Dispatch(new ControlModeAnglePidDGainChangedAction(WidgetId, Axis, dGainValue));
            Model.ChangeForbidden = true;
        }

        /// <summary>
        /// Blocks on a Yes/No message box; only Yes allows the write.
        /// </summary>
        private bool IsChangeAllowed() =>
            MessageBox.Show(
                Localization.PidParametersChangeConfirmationMessage,
                Localization.PidParametersChangeConfirmationHeader,
                MessageBoxButton.YesNo) == MessageBoxResult.Yes;

        public override async Task GetValuesFromDevice()
        {
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);
            Model.ChangeForbidden = false;
            Model.CutOffFrequency = await Task.Run(() => controller.ReadControlModeAnglePidCutOffFrequency(Axis));

            Dispatch(new ControlModeAnglePidPGainChangedAction(WidgetId, Axis,
                    await Task.Run(() => controller.ReadControlModeAnglePidPGain(Axis))),
                new ControlModeAnglePidIGainChangedAction(WidgetId, Axis,
                    await Task.Run(() => controller.ReadControlModeAnglePidIGain(Axis))),
                new ControlModeAnglePidDGainChangedAction(WidgetId, Axis,
                    await Task.Run(() => controller.ReadControlModeAnglePidDGain(Axis))));
            Model.ChangeForbidden = true;
        }
    }
}
