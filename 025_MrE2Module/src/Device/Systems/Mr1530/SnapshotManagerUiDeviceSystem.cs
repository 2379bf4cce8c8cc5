/*
 * Binds SnapshotManagerDeviceSystem to SnapshotManagerViewModel and SnapshotManagerView through
 * the generic UI base, and supplies the localized label shown for it.
 */
using GeneralModuleUi.Device;
using MrE2ModuleSdk.Device.Systems;
using MrE2Module.Mvvm.ViewModels;
using MrE2Module.Mvvm.Views;
using MrE2Module.Resources.Localization;

namespace MrE2Module.Device.Systems.Mr1530
{
    public class SnapshotManagerUiDeviceSystem : AbstractUiModuleDeviceSystem<SnapshotManagerDeviceSystem, SnapshotManagerViewModel, SnapshotManagerView>
    {
        public override string Label => Localization.SnapshotManagerName;
    }
}
