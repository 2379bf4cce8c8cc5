/*
 * Puts the action's EEPROM row collection into the board model and returns the model.
 */
using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models;
using MrE2Module.Redux.Actions;
using MrE2ModuleSdk.Device.Systems;

namespace MrE2Module.Redux.Reducers.EepromReadWrite.BoardEepromReadWrite
{
    public class ChangeBoardEepromDataReducer : AbstractWidgetReducer<BoardEepromReadWriteModel, BoardEepromReadWriteDeviceSystem, ChangeBoardEepromDataFileAction>
    {
        protected override BoardEepromReadWriteModel ExecuteReducer(BoardEepromReadWriteModel newModel,
            ChangeBoardEepromDataFileAction action)
        {
            // Reference assignment, not a copy: the model and the action hold one collection, and
            // a null collection would be stored as null.
            newModel.EepromData = action.EepromDataBytes;
            return newModel;
        }
    }
}
