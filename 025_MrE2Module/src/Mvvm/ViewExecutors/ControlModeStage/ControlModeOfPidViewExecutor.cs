using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Redux;
using MrE2Module.Holders;
using MrE2Module.Mvvm.Models.ControlModeStage;
using MrE2Module.Redux.Actions.ControlMode;
using MrE2ModuleSdk.Device;
using MrE2ModuleSdk.Dto;
using LorsaLix.Dtos;
using Unity;
using Localization = MrE2Module.Resources.Localization.Localization;

namespace MrE2Module.Mvvm.ViewExecutors.ControlModeStage
{
    public class ControlModeOfPidViewExecutor
        : AbstractSpecificAxisViewExecutor<ControlModeOfPidModel>, IControlModeOfPidViewExecutor
    {
        /// <summary>
        /// Injected by Unity through the setter below and used to fetch the controller for this
        /// widget's electronic id.
        /// </summary>
        private IMrE2ForMr15Dash30DeviceControllerHolder _productControllersHolder;

        [Dependency]
        public IMrE2ForMr15Dash30DeviceControllerHolder ProductControllersHolder
        {
            set => _productControllersHolder = value;
        }

        /// <summary>
        /// Seeds the model with three zeros until the first device read.
        /// </summary>
        public override void PostConstructor()
        {
            Model = new ControlModeOfPidModel(0f, 0f, 0f);
        }

        /// <summary>
        /// Awaits the reads in P, I, D order, then sends all three actions in one Dispatch call.
        /// </summary>
        public override async Task GetValuesFromDevice()
        {
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);

            Dispatch(new ControlModeOfPidPGainChangedAction(WidgetId, Axis,
                    await Task.Run(() => controller.ReadControlModeOfPidPGain(Axis))),
                new ControlModeOfPidIGainChangedAction(WidgetId, Axis,
                    await Task.Run(() => controller.ReadControlModeOfPidIGain(Axis))),
                new ControlModeOfPidDGainChangedAction(WidgetId, Axis,
                    await Task.Run(() => controller.ReadControlModeOfPidDGain(Axis))));
        }

        public async Task SetValues(float pGainValue, float iGainValue, float dGainValue)
        {
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);

            // The device values are read one after another before any comparison.
            var dGainDevice = await Task.Run(() => controller.ReadControlModeOfPidDGain(Axis));
            var pGainDevice = await Task.Run(() => controller.ReadControlModeOfPidPGain(Axis));
            var iGainDevice = await Task.Run(() => controller.ReadControlModeOfPidIGain(Axis));

            // Differences of 0.0001 or less are ignored, so when the entries match the device
            // there is neither a prompt nor a write.
            if (Math.Abs(dGainDevice - dGainValue) > .0001 ||
                Math.Abs(pGainDevice - pGainValue) > .0001 ||
                Math.Abs(iGainDevice - iGainValue) > .0001)
            {
                // Confirmed writes run concurrently and all finish before state is dispatched.
                if (IsChangeAllowed())
                {
                    await Task.WhenAll(new List<Task>
                    {
                        Task.Run(() => controller.WriteControlModeOfPidPGain(Axis, pGainValue)),
                        Task.Run(() => controller.WriteControlModeOfPidDGain(Axis, dGainValue)),
                        Task.Run(() => controller.WriteControlModeOfPidIGain(Axis, iGainValue)),
                    });
                }
                else
                {
                    // Declining replaces every entered gain with its device value.
                    pGainValue = pGainDevice;
                    dGainValue = dGainDevice;
                    iGainValue = iGainDevice;
                }
            }

            // One dispatch per gain runs whether or not anything was written.
            Dispatch(new ControlModeOfPidPGainChangedAction(WidgetId, Axis, pGainValue));
            Dispatch(new ControlModeOfPidIGainChangedAction(WidgetId, Axis, iGainValue));
            Dispatch(new ControlModeOfPidDGainChangedAction(WidgetId, Axis, dGainValue));
        }

        /// <summary>
        /// Shows a Yes/No confirmation and returns true only for Yes.
        /// </summary>
        private bool IsChangeAllowed() =>
            MessageBox.Show(
                Localization.PidParametersChangeConfirmationMessage,
                Localization.PidParametersChangeConfirmationHeader,
                MessageBoxButton.YesNo) == MessageBoxResult.Yes;
    }
}
