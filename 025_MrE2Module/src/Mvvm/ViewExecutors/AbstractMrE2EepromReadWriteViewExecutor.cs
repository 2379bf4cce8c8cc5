/*
 * Shared base for this module's EEPROM read/write view executors: it adds Import and Export menu
 * handling to the generic EEPROM executor and leaves device access and data dispatch to
 * subclasses. ExecuteMenuItem routes a menu id to import or export. Import reads rows through the
 * import/export manager, checks the CRC over their bytes, dispatches them through the subclass's
 * DispatchChangeEepromDataAction and then rebuilds the visible page. Both services come in by
 * Unity property injection.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Services;
using MrE2Module.Holders;
using MrE2Module.Mvvm.Models;
using MrE2Module.Redux.Actions;
using MrE2Module.Resources.Localization;
using MrE2Module.Services;
using MrE2ModuleSdk.Device;
using LorsaLix.Dtos;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Linq;
using GeneralModuleUi.Redux;
using MrE2Module.Utils;
using Unity;

namespace MrE2Module.Mvvm.ViewExecutors
{
    public abstract class AbstractMrE2EepromReadWriteViewExecutor<TModel> : AbstractGeneralEepromReadWriteExecutor<TModel> where TModel : AbstractEepromReadWriteModel
    {
        /// <summary>
        /// The setter is public for injection, and the getter is protected so subclasses can reach
        /// the device controller for WidgetId.ElectronicId.
        /// </summary>
        [Dependency]
        public IMrE2ForMr15Dash30DeviceControllerHolder ProductControllersHolder { protected get; set; }
        [Dependency]
        public IImportExportManager ImportExportManager { private get; set; }
        /// <summary>
        /// Passes the EEPROM geometry to the generic base unchanged; each subclass chooses the
        /// values.
        /// </summary>
        protected AbstractMrE2EepromReadWriteViewExecutor(int maxEepromIndex, int eepromRowLength, int reparseEepromInterval, int bytesPerMessage) : base(maxEepromIndex, eepromRowLength, reparseEepromInterval, bytesPerMessage)
        {
        }

        public override void ExecuteMenuItem(int actionItemId)
        {
            // The controller is fetched before the switch, so this also happens for import, where
            // it is not used.
            IMrE2ForMr15Dash30DeviceController mrE2ForMr15Dash30DeviceController = ProductControllersHolder.GetController(WidgetId.ElectronicId);
            switch (actionItemId)
            {
                // Ids 1 and 2 match the Import and Export entries built in
                // BoardMrE2EepromReadWriteViewExecutor; any other id does nothing.
                case 1:
                    ImportEepromDataFile();
                    break;
                case 2:
                    string productSerialNumber = mrE2ForMr15Dash30DeviceController.GetProductSerialNumber();
                    // A null serial number falls back to the name "ExportFile", and the rows are
                    // handed over as an immutable snapshot of Model.EepromData.
                    if (ImportExportManager.ExportEepromDataFile(Model.EepromData.ToImmutableList(), productSerialNumber ?? "ExportFile"))
                    {
                        ShowNotification(Localization.ExportSuccess, ENotificationType.Success, 5000);
                    }
                    else
                    {
                        ShowNotification(Localization.ExportFailed, ENotificationType.Error, 5000);
                    }
                    break;
            }
        }

        private void ImportEepromDataFile()
        {
            var eepromData = ImportExportManager.ImportEepromDataFile();
            // On a null result, a failure is shown and the model is left as it was.
            if (eepromData is not null)
            {
                // The steps run in order: the CRC check on the raw bytes, then the rows are
                // dispatched, then the page is rebuilt from Model.EepromData.
                ValidateEepromCrc(EepromDataRowsToBytes(eepromData.ToList()));
                DispatchChangeEepromDataAction(eepromData.ToList());
                UpdateRenderedEepromData();
                ShowNotification(Localization.ImportSuccess, ENotificationType.Success, 5000);
            }
            else
            {
                ShowNotification(Localization.ImportFailed, ENotificationType.Error, 5000);
            }
        }

        private void UpdateRenderedEepromData()
        {
            // Takes one page: with EepromDataPageOffset 16 and EepromDataRowsPerPage 8, rows 16 to
            // 23 are shown, and Skip/Take return fewer rows near the end.
            Model.RenderedEepromData = new ObservableCollection<EepromDataRow>(Model.EepromData
                .Skip(Model.EepromDataPageOffset).Take(Model.EepromDataRowsPerPage));
            // The pager counts all rows, not just the rows on the current page.
            Model.EepromDataNumberOfRows = Model.EepromData.Count;
            PropagateModelChange(Model);
        }
    }
}
