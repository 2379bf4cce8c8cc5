using System.Reflection;
using CylaTo.Module;
using Unity;
using Xunit;

namespace CylaTo.Tests
{
    public class SingleWidgetRegistrar : AbstractModuleRegistrar
    {
        public override string Id => "SingleWidget";
        protected override Assembly AssemblyRegistrar => typeof(SingleWidgetRegistrar).Assembly;

        protected override void RegisterModule(UnityContainer container, bool isDevelopment)
        {
            RegisterSingletonsFor<IWidget>(container, GetCurrentAndLoadedReferencedAssemblies(null));
        }
    }

    public class SingletonRegistrationTests
    {
        [Fact]
        public void SingletonsFor_an_interface_with_two_implementations_keeps_one_shared_mapping()
        {
            var container = new UnityContainer();

            new SingleWidgetRegistrar().Register(container, false);

            Assert.Same(container.Resolve<IWidget>(), container.Resolve<IWidget>());
        }
    }
}
