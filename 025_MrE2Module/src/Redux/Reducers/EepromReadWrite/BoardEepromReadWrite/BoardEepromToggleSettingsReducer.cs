/*
 * Inverts the board EEPROM settings visibility flag on each dispatch and returns the same model
 * object.
 */
using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models;
using MrE2Module.Redux.Actions;
using MrE2ModuleSdk.Device.Systems;

namespace MrE2Module.Redux.Reducers.EepromReadWrite.BoardEepromReadWrite
{
    public class BoardEepromToggleSettingsReducer : AbstractWidgetReducer<BoardEepromReadWriteModel, BoardEepromReadWriteDeviceSystem, BoardEepromToggleSettingsAction>
    {
        protected override BoardEepromReadWriteModel ExecuteReducer(BoardEepromReadWriteModel newModel,
            BoardEepromToggleSettingsAction action)
        {
            // The result depends on the current value: false becomes true, and a second dispatch
            // of the same action restores false.
            newModel.IsSettingVisible = !newModel.IsSettingVisible;
            return newModel;
        }
    }
}
