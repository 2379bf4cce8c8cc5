/*
 * Binds VectorPatternDemoDeviceSystem to its view model and view with a localized label. The class
 * is internal, so only code in this assembly can reference it.
 */
using GeneralModuleUi.Device;
using MrE2ModuleSdk.Device.Systems;
using MrE2Module.Mvvm.ViewModels;
using MrE2Module.Mvvm.Views;
using MrE2Module.Resources.Localization;

namespace MrE2Module.Device.Systems.Mr1530
{
    internal class VectorPatternDemoUiDeviceSystem : AbstractUiModuleDeviceSystem<VectorPatternDemoDeviceSystem, VectorPatternDemoViewModel, VectorPatternDemoView>
    {
        public override string Label => Localization.VectorPatternDemo;
    }
}
