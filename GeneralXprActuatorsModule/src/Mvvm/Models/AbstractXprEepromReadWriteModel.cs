using System.Collections.ObjectModel;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralXprActuatorsModule.Services.EepromDecoders;

namespace GeneralXprActuatorsModule.Mvvm.Models
{
    /// <summary>
    /// The XPR EEPROM rows of the base model, with the decoded structure and whether the EEPROM carries CRCs.
    /// </summary>
    public abstract class AbstractXprEepromReadWriteModel : AbstractEepromReadWriteModel
    {
        protected AbstractXprEepromReadWriteModel(ActionButtonContextMenuItem[] actionList,
            ObservableCollection<EepromDataRow> eepromData, ObservableCollection<EepromDataRow> renderedEepromData,
            bool isSettingVisible, bool isRwFinished, int eepromDataPageOffset, int eepromDataRowsPerPage,
            int eepromDataNumberOfRows, double progress, bool isCrcSupported, XprEepromStructure decodedEeprom)
            : base(actionList, eepromData, renderedEepromData, isSettingVisible, isRwFinished, eepromDataPageOffset,
                eepromDataRowsPerPage, eepromDataNumberOfRows, progress, true)
        {
            IsCrcSupported = isCrcSupported;
            DecodedEeprom = decodedEeprom;
        }

        public bool IsCrcSupported { get; set; }

        /// <summary>
        /// Null while no decoder takes the rows read.
        /// </summary>
        public XprEepromStructure DecodedEeprom { get; set; }
    }
}
