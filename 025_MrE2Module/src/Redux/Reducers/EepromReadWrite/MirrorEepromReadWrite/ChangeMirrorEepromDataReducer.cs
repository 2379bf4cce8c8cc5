/*
 * Puts the action's EEPROM row collection into the mirror model and returns the model.
 */
using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models;
using MrE2Module.Redux.Actions;
using MrE2ModuleSdk.Device.Systems;

namespace MrE2Module.Redux.Reducers.EepromReadWrite.MirrorEepromReadWrite
{
    public class ChangeMirrorEepromDataReducer : AbstractWidgetReducer<MirrorEepromReadWriteModel, MirrorEepromReadWriteDeviceSystem, ChangeMirrorEepromDataFileAction>
    {
        protected override MirrorEepromReadWriteModel ExecuteReducer(MirrorEepromReadWriteModel newModel,
            ChangeMirrorEepromDataFileAction action)
        {
            // Reference assignment, not a copy: the model and the action hold one collection, and
            // a null collection would be stored as null.
            newModel.EepromData = action.EepromDataBytes;
            return newModel;
        }
    }
}
