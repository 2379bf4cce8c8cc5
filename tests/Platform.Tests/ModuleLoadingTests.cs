using System.IO;
using System.Linq;
using BelnoVia.General;
using BelnoVia.Services;
using EvmeVo.KnowledgeBase;
using EvmeVo.Services;
using LorsaLix.Dtos;
using Unity;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Platform.Tests;

public class ModuleLoadingTests
{
    [Fact]
    public void LoadsTheModuleOfTheModulesFolderAndResolvesItsSystemsByElectronicType()
    {
        using var workingDirectory = PlatformFixture.LayOutModulesFolder();
        var loader = new ApplicationCoreLoader();

        loader.Load(new PlatformRegistrar(), isDevelopment: true);
        loader.Initialize(false);

        Assert.Contains("XPR-Driver", EvmeVoConstants.LoadedModules);
        // The module registers systems 2, 3 and 7; the portfolio allows 2 for the electronic and 1, 3 for the product.
        var systems = ApplicationCoreLoader.IoCContainer.Resolve<ISystemsManager>()
            .GetAvailableSystemsList(new ElectronicType("XPR-Driver", null), new ProductType("XPR-20 (XPR-Driver)"));
        Assert.Equal(new long[] { 2, 3 }, systems.Select(system => system.Id));
    }
}
