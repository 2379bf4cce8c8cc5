using System.ComponentModel.Composition;
using System.Reflection;
using CylaTo.Module;
using GeneralModuleUi.Device;
using GeneralModuleUi.Dto;
using Unity;

namespace PlatformTestModule
{
    /// <summary>
    /// Registers three widget systems for the "XPR-Driver" electronic type, as a device module does.
    /// </summary>
    [Export(typeof(IModuleRegistrar))]
    [ExportMetadata("Id", "XPR-Driver")]
    [ExportMetadata("Version", 1)]
    public class XprTestModuleRegistrar : AbstractModuleRegistrar
    {
        protected override Assembly AssemblyRegistrar => Assembly.GetExecutingAssembly();

        public override string Id => "XPR-Driver";

        protected override void RegisterModule(UnityContainer container, bool isDevelopment)
        {
            RegisterNamedSingletonsFor<IUiDeviceSystem>(container, new[] { AssemblyRegistrar });
        }
    }

    public abstract class TestUiDeviceSystem : IUiDeviceSystem
    {
        public abstract long Id { get; }

        public string Label => GetType().Name;

        public WidgetUi GetUiWidget(WidgetId widgetId) => null;
    }

    public class ActuatorUiDeviceSystem : TestUiDeviceSystem
    {
        public override long Id => 2;
    }

    public class LensUiDeviceSystem : TestUiDeviceSystem
    {
        public override long Id => 3;
    }

    public class LoggerUiDeviceSystem : TestUiDeviceSystem
    {
        public override long Id => 7;
    }
}
