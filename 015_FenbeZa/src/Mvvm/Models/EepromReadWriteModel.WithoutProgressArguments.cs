/*
 * Declares EepromReadWriteModel as a subclass of AbstractLensEepromReadWriteModel that adds no
 * members and passes its eight constructor arguments to the base constructor unchanged and in the
 * same order.
 */
using GeneralLensesModule.Mvvm.Models;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.Model;
using System.Collections.ObjectModel;

namespace FenbeZa.Mvvm.Models
{
    public class EepromReadWriteModel : AbstractLensEepromReadWriteModel
    {
        /// <summary>
        /// The arguments reach the base class exactly as given and nothing is checked here, so any
        /// limits on the page offset, rows per page or row count are set by the base constructor.
        /// </summary>
        public EepromReadWriteModel(ActionButtonContextMenuItem[] actionList, 
                                    ObservableCollection<EepromDataRow> eepromData, 
                                    ObservableCollection<EepromDataRow> renderedEepromData, 
                                    bool isSettingVisible, 
                                    bool isRwFinished, 
                                    int eepromDataPageOffset, 
                                    int eepromDataRowsPerPage, 
                                    int eepromDataNumberOfRows) 
            : base(actionList, 
                   eepromData, 
                   renderedEepromData, 
                   isSettingVisible, 
                   isRwFinished, 
                   eepromDataPageOffset, 
                   eepromDataRowsPerPage, 
                   eepromDataNumberOfRows)
        {
        }
    }
}
