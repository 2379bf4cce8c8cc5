using NormeRex;
using NormeRex.PlugIns;
using Xunit;

namespace NormeRex.Tests
{
    public class DependencyContainerTests
    {
        public interface ILicense { }
        public interface IValidation { }
        public class License : ILicense, IValidation { }
        public class Composite
        {
            public Composite(ILicense license) => License = license;
            public ILicense License { get; }
        }

        [Fact]
        public void Resolves_singletons_under_every_registration_and_factories_with_the_container()
        {
            // Wired as the add-in wires its services
            var container = new DependencyContainer();
            container.RegisterSingleton<License>();
            container.RegisterSingleton<ILicense, License>();
            container.RegisterSingleton<IValidation, License>();
            IDependencyContainer given = null;
            container.RegisterFactory<Composite>(c => new Composite((given = c).Resolve<ILicense>()));

            var license = container.Resolve<License>();
            Assert.Same(license, container.Resolve<ILicense>());
            Assert.Same(license, container.Resolve<IValidation>());
            Assert.Same(license, container.Resolve<Composite>().License);
            Assert.Same(container, given);
            Assert.Same(container, container.Resolve<IDependencyContainer>());
        }

        [Fact]
        public void Lifetimes_decide_when_a_new_instance_is_made()
        {
            var container = new DependencyContainer();
            container.RegisterType<ILicense, License>();
            container.RegisterType<IValidation, License>(TypeLifetimes.Hierarchy);
            container.RegisterFactory<License>(c => new License(), FactoryLifetimes.Transient);
            var child = container.CreateChildContainer();

            Assert.NotSame(container.Resolve<ILicense>(), container.Resolve<ILicense>());
            Assert.NotSame(container.Resolve<License>(), container.Resolve<License>());
            Assert.Same(container.Resolve<IValidation>(), container.Resolve<IValidation>());
            Assert.Same(child.Resolve<IValidation>(), child.Resolve<IValidation>());
            Assert.NotSame(container.Resolve<IValidation>(), child.Resolve<IValidation>());
        }

        [Fact]
        public void Missing_registrations_throw_or_fall_back()
        {
            var container = new DependencyContainer();

            Assert.Throws<MissingDependencyException>(() => container.Resolve<ILicense>());
            Assert.Null(container.ResolveOrDefault<ILicense>());
            var created = new License();
            Assert.Same(created, container.ResolveOrCreate<ILicense>(c => created));
            container.RegisterInstance<ILicense>(new License());
            Assert.NotSame(created, container.ResolveOrCreate<ILicense>(c => created));
        }
    }
}
