/*
 * Drives a recovery widget that lists devices in DFU mode for a chosen electronics type and tries
 * to bring a selected one out of that mode. The chosen type picks, through the resolver service,
 * the one update utility that supports it, and that utility supplies the DFU device list and
 * performs the recovery. Each model change is pushed to the view with PropagateModelChange.
 * Recovery runs on a background task that counts ports and DFU devices before and after, then
 * reports the outcome as a notification.
 */
using BelnoVia.Dto;
using BelnoVia.Mvvm.Models;
using BelnoVia.Resources.Localization;
using BelnoVia.Services;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Mvvm.Platform;
using EvmeVo.Services;
using LorsaLix.Dtos;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Unity;

namespace BelnoVia.Mvvm.ViewExecutors
{
    public class RecoveryWidgetViewExecutor : AbstractWidgetViewExecutor<RecoveryWidgetModel>, IRecoveryWidgetViewExecutor
    {
        private IElectronicsManager _electronicsManager;
        private IUpdateUtilityResolverService _updateUtilityResolverService;

        /// <summary>
        /// Unity fills these write-only properties after construction, so both fields stay null
        /// until injection has run.
        /// </summary>
        [Dependency]
        public IUpdateUtilityResolverService UpdateUtilityResolverService
        {
            set => _updateUtilityResolverService = value;
        }

        [Dependency]
        public IElectronicsManager ElectronicsManager
        {
            set => _electronicsManager = value;
        }

        /// <summary>
        /// "NoElectronic" is also the type the model starts with, and it makes RecoverDevice return
        /// at once.
        /// </summary>
        public List<string> GetElectronicTypes()
        {
            return new List<string>()
            {
                "MR-E-2",
                "MR-E-3",
                "MR-E-3_OIS",
                "XPR-Driver",
                "ICC-4C",
                "LW-20",
                "ICC-1C",
                "ECC-1C",
                "Iris-Eval-Board",
                "NoElectronic"
            };
        }

        /// <summary>
        /// SingleOrDefault gives null when no utility supports the current type and throws when
        /// more than one does.
        /// </summary>
        private IUpdateUtility GetSupportedUpdateManager()
        {
            return _updateUtilityResolverService.GetAll().SingleOrDefault(updateManager =>
                updateManager.IsSupportedRequiredUpdateManager(Model.ElectronicType));
        }

        public override void PostConstructor()
        {
            // The model starts with one menu item, whose id is the ReloadDevice state, an empty
            // device list and the type "NoElectronic".
            Model = new RecoveryWidgetModel(
                new ActionButtonContextMenuItem[]
                {
                    new ActionButtonContextMenuItem(Localization.ReloadDevices, (int)RecoveryWidgetStates.ReloadDevice)
                }, new ObservableCollection<DfuDevice>(), null, true, "NoElectronic");
        }

        public override void ExecuteMenuItem(int actionItemId)
        {
            // Any other id is ignored.
            if ((RecoveryWidgetStates)actionItemId == RecoveryWidgetStates.ReloadDevice)
            {
                LoadDfuDevices();
            }
        }

        public void ChangeElectronicType(string electronicType)
        {
            // The new type is propagated before the reload, so the view shows it even while the
            // device list is being fetched.
            Model.ElectronicType = electronicType;
            PropagateModelChange(Model);
            LoadDfuDevices();
        }

        public void LoadDfuDevices()
        {
            var dfuDevices = GetSupportedUpdateManager()?.GetDfuDevices();
            // When no utility supports the type, the list becomes empty instead of null.
            Model.DfuDevices = dfuDevices == null
                ? new ObservableCollection<DfuDevice>()
                : new ObservableCollection<DfuDevice>(dfuDevices);
            // The first device is preselected, or null when the list is empty.
            Model.SelectedDfuDevice = Model.DfuDevices.FirstOrDefault();
            PropagateModelChange(Model);
        }

        public void RecoverDevice(DfuDevice selectedDfuDevice)
        {
            if (Model.ElectronicType == "NoElectronic")
            {
                return;
            }

            if (selectedDfuDevice != null)
            {
                // Recovery is disabled in the view before the background task starts, and the task
                // enables it again when it ends.
                Model.RecoverEnabled = false;
                PropagateModelChange(Model);
                Task.Run(() =>
                {
                    try
                    {
                        var portsBeforeRecover = GetDevicesStatus(out var dfuDevicesBeforeRecover);

                        // GetSupportedUpdateManager is not null-checked here; a type that no utility
                        // supports ends in the catch below, as a failed recovery.
                        if (GetSupportedUpdateManager().GetDeviceFromDfuMode(selectedDfuDevice))
                        {
                            // The second count is taken 1500 ms after the utility reports success.
                            Thread.Sleep(1500);
                            var portsAfterRecover = GetDevicesStatus(out var dfuDevicesAfterRecover);

                            CheckRecoveryResults(
                                portsBeforeRecover,
                                portsAfterRecover,
                                dfuDevicesBeforeRecover,
                                dfuDevicesAfterRecover);
                        }
                        else
                        {
                            ShowNotification(
                                Localization.FailedDeviceRecovery,
                                ENotificationType.Warning,
                                5000);
                        }
                    }
                    catch (Exception)
                    {
                        ShowNotification(
                            Localization.FailedDeviceRecovery,
                            ENotificationType.Warning,
                            5000);
                    }
                    // This runs on every path, so the list is refreshed and the button enabled
                    // again after success, failure or an exception.
                    LoadDfuDevices();
                    Model.RecoverEnabled = true;
                    PropagateModelChange(Model);
                });
            }
        }

        /// <summary>
        /// Example: 3 ports and 2 DFU devices before, 4 ports and 1 DFU device after, gives
        /// success. Unchanged ports or an unchanged DFU count gives failure. Other changes, such as
        /// two more ports and one fewer DFU device, show no notification.
        /// </summary>
        private void CheckRecoveryResults(
            int portsBeforeRecover,
            int portsAfterRecover,
            int dfuDevicesBeforeRecover,
            int dfuDevicesAfterRecover)
        {
            if (portsBeforeRecover.Equals(portsAfterRecover)
                || dfuDevicesBeforeRecover.Equals(dfuDevicesAfterRecover))
            {
                ShowNotification(
                    Localization.FailedDeviceRecovery,
                    ENotificationType.Warning,
                    5000);
            }

            if (portsBeforeRecover.Equals(portsAfterRecover - 1)
                && dfuDevicesBeforeRecover.Equals(dfuDevicesAfterRecover + 1))
            {
                ShowNotification(
                    Localization.SuccessDeviceRecovery,
                    ENotificationType.Success,
                    5000);
            }
        }

        /// <summary>
        /// Returns the port count and puts the DFU count in the out parameter. Both counts use the
        /// current ElectronicType. A type with no supporting utility throws here, which
        /// RecoverDevice reports as a failed recovery.
        /// </summary>
        private int GetDevicesStatus(out int dfuDevicesBeforeRecover)
        {
            var portsBeforeRecover = _electronicsManager.GetAvailablePorts().Count();

            dfuDevicesBeforeRecover = GetSupportedUpdateManager().GetDfuDevices().Count();
            return portsBeforeRecover;
        }
    }
}
