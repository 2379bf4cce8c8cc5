/*
 * Stores the snapshot count carried by the action on the snapshot manager model and returns the
 * same instance. The value is taken as it is, with no range check.
 */
using GeneralModuleUi.Redux;
using MrE2Module.Mvvm.Models;
using MrE2ModuleSdk.Device.Systems;
using MrE2Module.Redux.Actions;

namespace MrE2Module.Redux.Reducers.SnapshotManager
{
    internal class SnapshotManagerChangeNumberOfSnapshotReducer : AbstractWidgetReducer<SnapshotManagerModel, SnapshotManagerDeviceSystem, SnapshotManagerChangeNumberOfSnapshotsAction>
    {
        protected override SnapshotManagerModel ExecuteReducer(SnapshotManagerModel newModel, SnapshotManagerChangeNumberOfSnapshotsAction action)
        {
            // A zero or negative count is stored like any other value.
            newModel.NumberOfSnapshots = action.NumberOfSnapshots;
            
            return newModel;
        }
    }
}
