/*
 * Sets the current snapshot number on the snapshot manager model from the action. The number is
 * not compared with NumberOfSnapshots, so a number past the stored count is kept as given.
 */
using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models;
using MrE2Module.Redux.Actions;
using MrE2ModuleSdk.Device.Systems;

namespace MrE2Module.Redux.Reducers.SnapshotManager
{
    internal class SnapshotManagerChangeSnapsohtNumberReducer : AbstractWidgetReducer<SnapshotManagerModel, SnapshotManagerDeviceSystem, SnapshotManagerChangeSnapshotNumberAction>
    {
        protected override SnapshotManagerModel ExecuteReducer(SnapshotManagerModel newModel, SnapshotManagerChangeSnapshotNumberAction action)
        {
            newModel.SnapshotNumber = action.SnapshotNumber;
            
            return newModel;
        }
    }
}
