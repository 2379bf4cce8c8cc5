using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Linq;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Services;
using GeneralXprActuatorsModule.Mvvm.Models;
using GeneralXprActuatorsModule.Services;
using GeneralXprActuatorsModule.Services.EepromDecoders;
using LorsaLix.Dtos;
using Unity;
using Localization = GeneralModuleUi.Resources.Localization;

namespace GeneralXprActuatorsModule.Mvvm.ViewExecutors
{
    /// <summary>
    /// Base of the XPR EEPROM widgets: pages, reads and writes the actuator's EEPROM (8 KiB, rows of 8 bytes), decodes
    /// each full image read or imported, checks its CRCs, and imports and exports it; the device access is the board's.
    /// </summary>
    public abstract class AbstractXprEepromReadWriteViewExecutor<TModel> : AbstractGeneralEepromReadWriteExecutor<TModel>
        where TModel : AbstractXprEepromReadWriteModel
    {
        /// <summary>
        /// Milliseconds the board takes to reparse its EEPROM after a write, as for the family's mirror EEPROM.
        /// </summary>
        private const int ReparseInterval = 2000;

        protected AbstractXprEepromReadWriteViewExecutor()
            : base(XprEepromStructureDecodersV14.EepromSize, 8, ReparseInterval, 128)
        {
        }

        [Dependency]
        public IEepromStructureManager EepromStructureManager { protected get; set; }

        [Dependency]
        public IXprImportExportManager ImportExportManager { protected get; set; }

        public override void ExecuteMenuItem(int actionItemId)
        {
            var serialNumber = WidgetId.ProductProperties?.SerialNumber ?? "ExportFile";
            switch (actionItemId)
            {
                case ActionId.ImportDevicesEeprom:
                    ImportEepromDataFile();
                    break;
                case ActionId.ExportDevicesEeprom:
                    ShowExportFailOrSuccessNotification(
                        ImportExportManager.ExportEepromDataFile(Model.EepromData.ToImmutableList(), serialNumber));
                    break;
                case ActionId.ExportEepromReadableForm:
                    ShowExportFailOrSuccessNotification(ImportExportManager.ExportDecodedEeprom(Model.DecodedEeprom, serialNumber));
                    break;
            }
        }

        private void ImportEepromDataFile()
        {
            var eepromData = ImportExportManager.ImportEepromDataFile();
            if (eepromData == null)
            {
                ShowNotification(Localization.ImportFailed, ENotificationType.Error);
                return;
            }

            ValidateEepromCrc(EepromDataRowsToBytes(eepromData.ToList()));
            DispatchChangeEepromDataAction(eepromData.ToList());
            // Rebuilds the shown page from the imported rows.
            ChangeVectorValuesRowsPerPage(Model.EepromDataRowsPerPage);
            ShowNotification(Localization.ImportSuccess, ENotificationType.Success);
        }

        public override void ToggleSettingsVisible()
        {
            Model.IsSettingVisible = !Model.IsSettingVisible;
            PropagateModelChange(Model);
        }

        protected override void DispatchChangeEepromDataAction(List<EepromDataRow> eepromData)
        {
            Model.EepromData = new ObservableCollection<EepromDataRow>(eepromData);
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Called with every full image read or imported: the image is decoded for the model, and its CRCs checked when
        /// the EEPROM carries them (an image no decoder takes fails the check).
        /// </summary>
        public override bool IsEepromCrcValid(IList<byte> eepromData)
        {
            var structure = EepromStructureManager.InitializeStructure(eepromData.ToArray());
            Model.DecodedEeprom = structure as XprEepromStructure;
            return !Model.IsCrcSupported || EepromStructureManager.CheckEepromCrc(structure);
        }

        /// <summary>
        /// Reads the first written row back from the device into the table.
        /// </summary>
        public override List<EepromDataRow> GetEepromDataWithUpdatedCrcAfterWrite()
        {
            var first = Model.EepromData.FirstOrDefault();
            var deviceData = first == null ? null : GetEepromBytes(first.Index, EepromRowLength);
            if (deviceData != null)
                deviceData.CopyTo(first.Bytes, 0);
            return Model.EepromData.ToList();
        }

        public override void WriteNewEepromValuesWithCrc(bool isCrcUpdate)
        {
            WriteValues();
            if (isCrcUpdate && Model.IsCrcSupported)
                UpdateEepromCrc(Model.DecodedEeprom);
        }
    }
}
