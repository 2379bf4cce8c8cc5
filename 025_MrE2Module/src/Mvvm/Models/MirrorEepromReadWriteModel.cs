/*
 * Has the same shape as BoardEepromReadWriteModel. Every constructor argument goes straight to the
 * EEPROM read/write base, the last two base arguments are fixed at 0d and true, and no members are
 * added here.
 */
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.Model;

namespace MrE2Module.Mvvm.Models
{
    public class MirrorEepromReadWriteModel : AbstractEepromReadWriteModel
    {
        public MirrorEepromReadWriteModel(
            ActionButtonContextMenuItem[] actionList,
            ObservableCollection<EepromDataRow> eepromData,
            ObservableCollection<EepromDataRow> renderedEepromData,
            bool isSettingVisible,
            bool isRwFinished,
            int eepromDataPageOffset,
            int eepromDataRowsPerPage,
            int eepromDataNumberOfRows)
            : base(actionList, eepromData, renderedEepromData, isSettingVisible,
                isRwFinished, eepromDataPageOffset, eepromDataRowsPerPage, eepromDataNumberOfRows, 0d, true)
        {
        }
    }
}
