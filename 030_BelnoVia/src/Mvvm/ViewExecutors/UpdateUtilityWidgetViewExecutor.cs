using System.Windows;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using BelnoVia.Dto;
using BelnoVia.Mvvm.Models;
using BelnoVia.Resources.Localization;
using Localization = BelnoVia.Resources.Localization.Localization;
using BelnoVia.Services;
using LorsaLix.Dtos;
using Unity;

namespace BelnoVia.Mvvm.ViewExecutors
{
    /// <summary>
    /// Firmware update widget: with an electronic selected it updates that electronic (switched to
    /// update mode and back); without one it updates a device already in DFU mode, for the electronic
    /// type chosen in the widget.
    /// </summary>
    public class UpdateUtilityWidgetViewExecutor : AbstractWidgetViewExecutor<UpdateUtilityWidgetModel>, IUpdateUtilityWidgetViewExecutor
    {
        private ElectronicType _electronicType;

        [Dependency]
        public IUpdateUtilityResolverService UpdateUtilityResolverService { private get; set; }

        [Dependency]
        public IFirmwareUpdateDriverService FirmwareUpdateDriverService { private get; set; }

        [Dependency]
        public IDeviceControllerLookupService DeviceControllerLookupService { private get; set; }

        public override void PostConstructor()
        {
            Model = new UpdateUtilityWidgetModel(new ActionButtonContextMenuItem[0], false, null, null, true, Visibility.Collapsed,
                UpdateUtilityResolverService.GetAllSupportedDevices(), null, null, null);
        }

        public void SetElectronicType(ElectronicType electronicType)
        {
            _electronicType = electronicType;
            Model.ElectronicType = electronicType?.Type;
            Model.IsDfuDirectUpdating = electronicType == null;
            PropagateModelChange(Model);
        }

        public void SetSelectedElectronic(string value)
        {
            Model.SelectedSupportedElectronic = value;
            Model.DfuDevices = GetUpdateUtility()?.GetDfuDevices().ToList() ?? [];
            Model.SelectedDfuDevice = Model.DfuDevices.FirstOrDefault();
            PropagateModelChange(Model);
        }

        public void SetSelectedDfuDevice(DfuDevice value)
        {
            Model.SelectedDfuDevice = value;
        }

        public void BrowseFiles()
        {
            var updateUtility = GetUpdateUtility();
            if (updateUtility == null)
            {
                ShowNotification(Model.IsDfuDirectUpdating ? Localization.SelectElectronicError : Localization.UpdateNotSupported, ENotificationType.Warning);
                return;
            }

            Model.Path = updateUtility.GetUpdateFilePath() ?? Model.Path;
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Asks to install the DFU driver when it is missing; false when it stays missing.
        /// </summary>
        public bool CheckDriverAvailable()
        {
            if (FirmwareUpdateDriverService.IsDriverInstalled())
                return true;

            if (MessageBox.Show(Localization.InstallFwDriverQuestion, Localization.FwDriverMissing, MessageBoxButton.YesNo) != MessageBoxResult.Yes)
                return false;

            var installed = FirmwareUpdateDriverService.InstallDriver();
            if (!installed)
                ShowNotification(Localization.FailedToInstallFwDriver, ENotificationType.Error);

            return installed;
        }

        /// <summary>
        /// Runs in the background; the widget shows the update as in progress until it ends.
        /// </summary>
        public void UpdateFirmware()
        {
            var updateUtility = GetUpdateUtility();
            if (updateUtility == null)
            {
                ShowNotification(Model.IsDfuDirectUpdating ? Localization.SelectElectronicError : Localization.UpdateNotSupported, ENotificationType.Error);
                return;
            }

            if (!updateUtility.CheckIfFileExists(Model.Path))
            {
                ShowNotification(string.IsNullOrEmpty(Model.Path) ? Localization.DfuUpdateFileMissingError : Localization.FileNotExistError, ENotificationType.Error);
                return;
            }

            SetUpdateInProgress(true);
            var path = Model.Path;
            var isDfuDirectUpdating = Model.IsDfuDirectUpdating;
            var dfuDevice = isDfuDirectUpdating ? Model.SelectedDfuDevice : null;
            Task.Run(() =>
            {
                var controller = isDfuDirectUpdating ? null : DeviceControllerLookupService.GetController(_electronicType, WidgetId.ElectronicId);
                if (controller != null)
                    updateUtility.SwitchDeviceToFwUpdateMode(controller);

                var status = updateUtility.UpdateFirmware(path, WidgetId.ElectronicId, dfuDevice);

                if (controller != null)
                    updateUtility.PostUpdate(controller);

                ShowUpdateStatus(status);
                SetUpdateInProgress(false);
            });
        }

        private IUpdateUtility GetUpdateUtility()
        {
            return UpdateUtilityResolverService.GetSupportedUpdateUtility(Model.IsDfuDirectUpdating, Model.SelectedSupportedElectronic,
                _electronicType, WidgetId?.ElectronicId);
        }

        private void SetUpdateInProgress(bool inProgress)
        {
            Model.IsUpdateNotInProgress = !inProgress;
            Model.UpdateWarningMessageVisibility = inProgress ? Visibility.Visible : Visibility.Collapsed;
            PropagateModelChange(Model);
        }

        private void ShowUpdateStatus(EUpdateStatus status)
        {
            switch (status)
            {
                case EUpdateStatus.UpdateSuccess:
                    ShowNotification(Localization.UpdateSuccess, ENotificationType.Success);
                    break;
                case EUpdateStatus.NoDfuDevice:
                    ShowNotification(Localization.NoDfuDeviceError, ENotificationType.Error);
                    break;
                case EUpdateStatus.FileNotExistError:
                    ShowNotification(Localization.FileNotExistError, ENotificationType.Error);
                    break;
                case EUpdateStatus.FilePathMissingError:
                    ShowNotification(Localization.DfuUpdateFileMissingError, ENotificationType.Error);
                    break;
                default:
                    ShowNotification(Localization.UpdateFailed, ENotificationType.Error);
                    break;
            }
        }
    }
}
