/*
 * Applies an imported EEPROM key-value file by replacing the model's pair collection with the
 * pairs carried by the action, then returning the same model instance.
 */
using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models;
using MrE2Module.Redux.Actions;
using MrE2ModuleSdk.Device.Systems;

namespace MrE2Module.Redux.Reducers.EepromKeyValue
{
    public class ImportFileEepromKeyValueReducer : AbstractWidgetReducer<EepromKeyValueModel, EepromKeyValueDeviceSystem, ImportEepromKeyValueFileAction>
    {
        protected override EepromKeyValueModel ExecuteReducer(EepromKeyValueModel newModel, ImportEepromKeyValueFileAction action)
        {
            // Nothing is merged or checked, so any pairs the model held before are dropped.
            newModel.EepromPairs = action.EepromPairs;
            
            return newModel;
        }
    }
}
