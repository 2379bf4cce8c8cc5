using System.Collections.Generic;
using EvmeVo.Services;
using LorsaLix.Device;
using Unity;
using Xunit;

namespace Platform.Tests;

public class DiscoveryTests
{
    /// <summary>
    /// A PC with no serial device attached (the Windows port query does not exist here).
    /// </summary>
    private sealed class NoComPorts : IComportManager
    {
        public IEnumerable<ComPort> GetAllComPorts() => new ComPort[0];
    }

    [Fact]
    public void DevelopmentModeListsTheFakeElectronicsOfTheLoadedModules()
    {
        using var workingDirectory = PlatformFixture.LayOutModulesFolder();
        new ApplicationCoreLoader().Load(new BelnoVia.General.PlatformRegistrar(), isDevelopment: true);
        ApplicationCoreLoader.IoCContainer.RegisterInstance<IComportManager>(new NoComPorts());

        var devices = ApplicationCoreLoader.IoCContainer.Resolve<IElectronicsManager>().GetAvailablePorts();

        // Of the five fake electronics only the one of the loaded module's type is listed.
        var device = Assert.Single(devices);
        Assert.Equal(("ABCD4567", "XPR-Driver", "COM7"),
            (device.ElectronicItem.Id.Name, device.ElectronicItem.Properties.Type.Type, device.Port.Name));
    }
}
