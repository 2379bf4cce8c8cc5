using System.Linq;
using System.Reflection;
using CylaTo.Module;
using LorsaLix.Holders;
using Unity;
using Unity.Lifetime;
using Xunit;

namespace CylaTo.Tests
{
    public interface IOrderManager { }
    public class OrderManager : IOrderManager { }
    public interface IClock { }
    public class ClockService : IClock { }
    public class OrderViewModel { }
    public interface IOrderViewExecutor { }
    public class OrderViewExecutor : IOrderViewExecutor { }
    public interface IWidget { }
    public class FirstWidget : IWidget { }
    public class SecondWidget : IWidget { }
    public class SampleModel : ISampleModel
    {
        public int Constructed;
        public void PostConstructor() => Constructed++;
    }
    public interface ISampleModel { }

    public class SampleRegistrar : AbstractModuleRegistrar
    {
        public override string Id => "Sample";
        protected override Assembly AssemblyRegistrar => typeof(SampleRegistrar).Assembly;

        protected override void RegisterModule(UnityContainer container, bool isDevelopment)
        {
            RegisterNamedSingletonsFor<IWidget>(container, GetCurrentAndLoadedReferencedAssemblies(null));
        }
    }

    public class ModuleRegistrarTests
    {
        [Fact]
        public void Register_maps_the_module_classes_by_their_suffixes()
        {
            var container = new UnityContainer();

            new SampleRegistrar().Register(container, true);

            Assert.Same(container.Resolve<IOrderManager>(), container.Resolve<IOrderManager>());
            Assert.Same(container.Resolve<IClock>(), container.Resolve<IClock>());
            Assert.NotSame(container.Resolve<OrderViewModel>(), container.Resolve<OrderViewModel>());
            Assert.IsType<OrderViewExecutor>(container.Resolve<IOrderViewExecutor>());
            Assert.Equal(2, container.ResolveAll<IWidget>().Count());
            Assert.True(container.Resolve<IDevelopmentHolder>().IsDevelopment);
        }

        [Fact]
        public void Extensions_register_models_with_post_constructor_and_all_implementations_by_name()
        {
            var container = new UnityContainer();

            container.RegisterModel<ISampleModel, SampleModel>();
            container.RegisterAll<IWidget>(type => new ContainerControlledLifetimeManager());

            var model = (SampleModel)container.Resolve<ISampleModel>();
            Assert.Same(model, container.Resolve<ISampleModel>());
            Assert.Equal(1, model.Constructed);
            Assert.Equal(new[] { typeof(FirstWidget), typeof(SecondWidget) },
                container.ResolveAll<IWidget>().Select(w => w.GetType()).OrderBy(t => t.Name));
        }
    }
}
