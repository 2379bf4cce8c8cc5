/*
 * Shows the EEPROM contents of the device controller bound to this widget as a list of localized
 * label/value pairs, and lets the user import or export such pairs through a file. ReadoutEeprom
 * fills the model from the controller and pushes it to the view. The context menu built in
 * PostConstructor drives ExecuteMenuItem, whose ids 1 and 2 must match those menu items. Exports
 * write the pairs currently in the model, while imports go through a dispatched action instead of
 * changing the model here.
 */
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Threading.Tasks;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Mvvm.Platform;
using GeneralModuleUi.Redux;
using MrE2Module.Holders;
using MrE2Module.Mvvm.Models;
using MrE2Module.Redux.Actions;
using MrE2Module.Resources.Localization;
using MrE2Module.Services;
using MrE2ModuleSdk.Device;
using Unity;

namespace MrE2Module.Mvvm.ViewExecutors
{
    public class EepromKeyValueViewExecutor :
        AbstractWidgetViewExecutor<EepromKeyValueModel>,
        IEepromKeyValueViewExecutor
    {
        private IMrE2ForMr15Dash30DeviceControllerHolder _productControllersHolder;
        private IImportExportManager _importExportManager;

        [Dependency]
        public IMrE2ForMr15Dash30DeviceControllerHolder ProductControllersHolder
        {
            set => _productControllersHolder = value;
        }
        
        [Dependency]
        public IImportExportManager ImportExport
        {
            set => _importExportManager = value;
        }

        public override void PostConstructor()
        {
            // Starts with an empty pair list, so an export before any readout passes an empty list
            // on; the menu ids 1 and 2 are the cases handled in ExecuteMenuItem.
            Model = new EepromKeyValueModel(
                ImmutableList.Create<KeyValuePair<string, string>>(),
                new[]
                {
                    new ActionButtonContextMenuItem(Localization.ImportFile, 1),
                    new ActionButtonContextMenuItem(Localization.ExportFile, 2)
                }
            );
        }

        public async Task ReadoutEeprom()
        {
            // One controller lookup serves all eleven reads.
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);
        
            // Each getter runs on the thread pool via Task.Run, but every await finishes before
            // the next argument is evaluated, so the reads happen one after another in list order
            // rather than in parallel. If any read throws, the exception surfaces here and the
            // model keeps its old pairs.
            Model.EepromPairs = ImmutableList.Create
            (
                new KeyValuePair<string, string>(Localization.MirrorSerialNumber, await Task.Run(() => controller.GetElectronicSerialNumber())),
                new KeyValuePair<string, string>(Localization.EEPROMVersion, await Task.Run(() => controller.GetEepromVersion().ToString())),
                new KeyValuePair<string, string>(Localization.EEPROMSubVersion, await Task.Run(() => controller.GetEepromSubVersion().ToString())),
                new KeyValuePair<string, string>(Localization.PartConfiguration, await Task.Run(() => controller.GetPartConfiguration().ToString())),
                new KeyValuePair<string, string>(Localization.PartConfigurationVersion, await Task.Run(() => controller.GetPartConfigurationVersion().ToString())),
                new KeyValuePair<string, string>(Localization.MaxPositiveCurrent, await Task.Run(() => controller.GetMaxPositiveCurrent().ToString())),
                new KeyValuePair<string, string>(Localization.MaxNegativeCurrent, await Task.Run(() => controller.GetMaxNegativeCurrent().ToString())),
                new KeyValuePair<string, string>(Localization.TemperatureOffsetA, await Task.Run(() => controller.GetTemperatureOffsetA().ToString())),
                new KeyValuePair<string, string>(Localization.TemperatureGradientA, await Task.Run(() => controller.GetTemperatureGradientA().ToString())),
                new KeyValuePair<string, string>(Localization.TemperatureOffsetB, await Task.Run(() => controller.GetTemperatureOffsetB().ToString())),
                new KeyValuePair<string, string>(Localization.TemperatureGradientB, await Task.Run(() => controller.GetTemperatureGradientB().ToString()))
            );
            
            // Pushed only after the whole new list has been assigned.
            PropagateModelChange(Model);
        }

        public override void ExecuteMenuItem(int actionItemId)
        {
            // Ids other than 1 and 2 are ignored.
            switch (actionItemId)
            {
                case 1:
                    ImportFile();
                    break;
                case 2:
                    // Exports the pairs currently held in the model; the boolean result picks the
                    // success or failure notification, both passed 5000.
                    if (_importExportManager.ExportEepromKeyValuesFile(Model.EepromPairs))
                    {
                        ShowNotification(Localization.ExportSuccess, LorsaLix.Dtos.ENotificationType.SUCCESS, 5000);
                    }
                    else
                    {
                        ShowNotification(Localization.ExportFailed, LorsaLix.Dtos.ENotificationType.FAIL, 5000);
                    }
                    break;
            }
        }
        
        private void ImportFile()
        {
            // Start import file procedure
            var result = _importExportManager.ImportEepromKeyValuesFile();

            // A null result is treated as a failed import.
            if (result != null)
            {
                // The imported data is handed on through an action tagged with this widget's id
                // rather than written into Model here, so whatever handles that action decides how
                // the model changes.
                Dispatch(new ImportEepromKeyValueFileAction(WidgetId, result));
        
                // Notification
                ShowNotification(Localization.ImportSuccess, LorsaLix.Dtos.ENotificationType.SUCCESS, 5000);
            }
            else
            {
                ShowNotification(Localization.ImportFailed, LorsaLix.Dtos.ENotificationType.FAIL, 5000);
            }
        }
    }
}
