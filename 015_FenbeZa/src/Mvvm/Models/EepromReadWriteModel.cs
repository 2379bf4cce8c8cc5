/*
 * Declares EepromReadWriteModel as a subclass of AbstractLensEepromReadWriteModel that adds no
 * members of its own.
 */
using System.Collections.ObjectModel;
using ZalvaNex.Device;
using GeneralLensesModule.Mvvm.Models;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.Model;

namespace FenbeZa.Mvvm.Models;

public class EepromReadWriteModel : AbstractLensEepromReadWriteModel
{
    /// <summary>
    /// The eight arguments are passed through in order, followed by two fixed values, 0 and true,
    /// whose meaning is defined by the base constructor and which callers cannot change.
    /// </summary>
    public EepromReadWriteModel(
        ActionButtonContextMenuItem[] actionList,
        ObservableCollection<EepromDataRow> eepromData,
        ObservableCollection<EepromDataRow> renderedEepromData,
        bool isSettingVisible,
        bool isRwFinished,
        int eepromDataPageOffset,
        int eepromDataRowsPerPage,
        int eepromDataNumberOfRows
    )
        : base(
            actionList,
            eepromData,
            renderedEepromData,
            isSettingVisible,
            isRwFinished,
            eepromDataPageOffset,
            eepromDataRowsPerPage,
            eepromDataNumberOfRows,
            0,
            true
        ) { }
}
