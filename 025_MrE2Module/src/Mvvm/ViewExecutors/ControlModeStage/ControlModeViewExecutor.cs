/*
 * View executor for the control-mode widget. It reads the active control-mode system for both axes
 * from the device and dispatches them to state, and on request it writes a new system for one
 * axis. A single context-menu item with id 0 triggers the device read. Selection changes in the
 * widget only dispatch state; the device register changes only through ChangeControlModeRegister.
 */
using System.Threading.Tasks;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Redux;
using GeneralModuleUi.Resources;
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
    public class ControlModeViewExecutor
        : AbstractAmplitudeControlCheckViewExecutor<ControlModeModel>, IControlModeViewExecutor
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
        /// Defines one menu item with id 0, which ExecuteMenuItem matches; the two zeros are
        /// initial model values.
        /// </summary>
        public override void PostConstructor()
        {
            Model = new ControlModeModel
            (
                new[]
                {
                    new ActionButtonContextMenuItem(GeneralModuleUi.Resources.Localization.MenuItems_ReadValuesFromDevice, 0)
                },
                0,
                0
            );
        }

        public override void ExecuteMenuItem(int actionItemId)
        {
            // Only id 0 is handled. The read is started without being awaited, so this method
            // returns before the read finishes.
            if (actionItemId == 0)
            {
                GetValuesFromDevice();
            }
        }

        public async Task GetValuesFromDevice()
        {
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);
            try
            {
                // X is read before Y, and both actions go out in one Dispatch only if both reads
                // succeed.
                Dispatch(new ControlModeSelectedModeChangedAction(WidgetId,
                        await Task.Run(() => controller.ReadActiveControlModeStageSystem(EAxis.XAxis)), EAxis.XAxis),
                    new ControlModeSelectedModeChangedAction(WidgetId,
                        await Task.Run(() => controller.ReadActiveControlModeStageSystem(EAxis.YAxis)), EAxis.YAxis));
            }
            catch
            {
                // Any exception from the reads or the dispatch is caught and reported as an error
                // notification instead of propagating.
                ShowNotification(Localization.ControlModeFailed, ENotificationType.Error, 5000);
            }
        }

        /// <summary>
        /// Dispatches the choice for the given axis without touching the device.
        /// </summary>
        public void SelectedModeChanged(EMrE2ControlModeSystems systemX, EAxis axis)
        {
            Dispatch(new ControlModeSelectedModeChangedAction(WidgetId, systemX, axis));
        }

        /// <summary>
        /// Writes the system for one axis on a thread-pool thread. No state is dispatched
        /// afterwards, and exceptions pass to the caller.
        /// </summary>
        public async Task ChangeControlModeRegister(EMrE2ControlModeSystems system, EAxis axis)
        {
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);
            await Task.Run(() => controller.ChangeActiveControlModeStageSystem(system, axis));
        }
    }
}
