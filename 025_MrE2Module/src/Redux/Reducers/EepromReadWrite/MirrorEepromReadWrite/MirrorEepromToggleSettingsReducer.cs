/*
 * Inverts the mirror EEPROM settings visibility flag on each dispatch and returns the same model
 * object.
 */
using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models;
using MrE2Module.Redux.Actions;
using MrE2ModuleSdk.Device.Systems;

namespace MrE2Module.Redux.Reducers.EepromReadWrite.MirrorEepromReadWrite
{
    public class MirrorEepromToggleSettingsReducer : AbstractWidgetReducer<MirrorEepromReadWriteModel, MirrorEepromReadWriteDeviceSystem, MirrorEepromToggleSettingsAction>
    {
        protected override MirrorEepromReadWriteModel ExecuteReducer(MirrorEepromReadWriteModel newModel,
            MirrorEepromToggleSettingsAction action)
        {
            // The result depends on the current value: true becomes false, and a second dispatch
            // of the same action restores true.
            newModel.IsSettingVisible = !newModel.IsSettingVisible;
            return newModel;
        }
    }
}
