/*
 * Provides a base for widget view executors that work on one axis. A caller chooses the axis with
 * SetAxis, and subclasses read that axis's device values in GetValuesFromDevice, which context
 * menu item 0 runs. CheckControlMode reads the axis's active control mode on a worker thread. If
 * the unit that mode accepts differs from the user's selection, it shows a five-second warning.
 */
using System.Threading.Tasks;
using GeneralModuleCore.Dtos;
using GeneralModuleUi;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;

using MrE2ModuleSdk.Device;
using MrE2ModuleSdk.Dto;
using MrE2Module.Resources.Localization;
using LorsaLix.Dtos;

namespace MrE2Module.Mvvm.ViewExecutors
{
    public abstract class AbstractSpecificAxisViewExecutor<TModel>
        : AbstractWidgetViewExecutor<TModel>, IDeviceValuesWidgetViewExecutor<TModel>
        where TModel : AbstractWidgetModel
    {
        public abstract Task GetValuesFromDevice();

        /// <summary>
        /// Read by CheckControlMode and by subclasses, so SetAxis must run before either one
        /// touches the device.
        /// </summary>
        protected EAxis Axis { get; set; }

        public void SetAxis(EAxis axis)
        {
            Axis = axis;
        }

        public override void ExecuteMenuItem(int actionItemId)
        {
            switch (actionItemId)
            {
                // Only menu id 0 is handled; any other id does nothing.
                case 0:
                    GetValuesFromDevice();
                    break;
            }
        }

        protected async Task CheckControlMode(EUnitType selectedOption, IMrE2ForMr15Dash30DeviceController controller)
        {
            // Task.Run moves the blocking controller read off the calling thread. The method
            // awaits it before it compares units.
            var currentControlMode = await Task.Run(() => controller.ReadActiveControlModeStageSystem(Axis));
            var currentUnit = currentControlMode.GetInputSignalOption();

            // A matching unit returns without any notification. A mismatch builds a localized
            // message that names the axis, the active mode and the unit that mode can drive.
            if (currentUnit != selectedOption)
            {
                var message = Localization.ControlModeMissmatch 
                              + " " + Axis.GetName() + " " + Localization.ControlModeUnitMissmatchIsSetTo + " "
                              + currentControlMode.ToDescriptionString() + "! " 
                              + Localization.ControlModeUnitMissmatchCanBeDriven
                              + currentUnit.ToDescriptionString() + ".";
                base.ShowNotification(message, ENotificationType.Warning, 5000);
            }
        }
    }
}
