/*
 * Extends the general EEPROM read/write model with DecodedEeprom, a lens structure decoded from
 * the raw rows. The constructor passes every argument unchanged to the base model.
 */
using System.Collections.ObjectModel;
using EepromDecodersModule.EepromDecoders;
using GeneralModuleUi.Mvvm.Module.Model;

namespace GeneralLensesModule.Mvvm.Models
{
    public abstract class AbstractLensEepromReadWriteModel : AbstractEepromReadWriteModel
    {
        protected AbstractLensEepromReadWriteModel(
            ActionButtonContextMenuItem[] actionList,
            ObservableCollection<GeneralModuleUi.Dto.EepromDataRow> eepromData,
            ObservableCollection<GeneralModuleUi.Dto.EepromDataRow> renderedEepromData,
            bool isSettingVisible,
            bool isRwFinished,
            int eepromDataPageOffset,
            int eepromDataRowsPerPage,
            int eepromDataNumberOfRows,
            double progress,
            bool isDoNotTurnOffMessageCollapsed)
            : base(
                   actionList,
                   eepromData,
                   renderedEepromData,
                   isSettingVisible,
                   isRwFinished,
                   eepromDataPageOffset,
                   eepromDataRowsPerPage,
                   eepromDataNumberOfRows,
                   progress,
                   isDoNotTurnOffMessageCollapsed)
        {
        }

        /// <summary>
        /// The temperature-series executor sets this after decoding the flattened row bytes. It
        /// becomes null when no decoder accepts the bytes and keeps its old value when decoding
        /// throws.
        /// </summary>
        public LensEepromStructure DecodedEeprom { get; set; }
    }
}
