/*
 * EEPROM readout model that passes each constructor argument unchanged to the shared XPR
 * read/write base and fixes two further base settings itself.
 */
using System.Collections.ObjectModel;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralXprActuatorsModule.Mvvm.Models;
using GeneralXprActuatorsModule.Services.EepromDecoders;

namespace XprDriverModule.Mvvm.Models
{
    public class EepromReadoutModel: AbstractXprEepromReadWriteModel
    {
        /// <summary>
        /// Besides the caller's values, the base always receives 0 for its ninth argument and
        /// isCrcSupported set to true, and callers cannot override either.
        /// </summary>
        public EepromReadoutModel(ActionButtonContextMenuItem[] actionList, ObservableCollection<EepromDataRow> eepromData, ObservableCollection<EepromDataRow> renderedEepromData, bool isSettingVisible, bool isRwFinished, int eepromDataPageOffset, int eepromDataRowsPerPage, int eepromDataNumberOfRows, XprEepromStructure decodedEeprom) : 
            
            base(
                actionList, 
                eepromData, 
                renderedEepromData, 
                isSettingVisible, 
                isRwFinished, 
                eepromDataPageOffset, 
                eepromDataRowsPerPage, 
                eepromDataNumberOfRows, 
                0,
                isCrcSupported: true, 
                decodedEeprom)
        {
        }
    }
}
