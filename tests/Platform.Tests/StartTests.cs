using System;
using System.Configuration;
using BelnoVia.Holders;
using BelnoVia.Redux.State;
using BelnoVia.Services;
using EvmeVo;
using EvmeVo.Holders;
using EvmeVo.Services;
using LorsaLix.Services;
using Redux;
using Unity;
using Xunit;

namespace Platform.Tests;

public class StartTests
{
    /// <summary>
    /// The container as ApplicationLoader.Load builds it (core loader with the platform registrar, then the
    /// store) resolves the services the start resolves and those the view executors take. The error-dialog
    /// trigger, the port polling and the port-change handler hold the toolbox executors, whose models carry
    /// WPF types: they don't load here, so only their registration is checked.
    /// </summary>
    [Fact]
    public void TheStartsContainerResolvesTheServicesOfTheStartAndOfTheViewExecutors()
    {
        using var workingDirectory = PlatformFixture.LayOutModulesFolder();
        var store = PlatformFixture.LoadPlatformWithStore();
        var container = ApplicationCoreLoader.IoCContainer;
        container.RegisterInstance<IStore<ReduxState>>(store);

        Type[] services =
        [
            typeof(IDeviceControllerLookupService), typeof(IApplicationUpdateManager), typeof(IProductManager),
            typeof(IElectronicDisconnectHandler), typeof(IElectronicsManager), typeof(IElectronicsDialogService),
            typeof(IContextResolverManager), typeof(IDialogService), typeof(IWidgetViewHolder), typeof(ISystemsManager),
            typeof(ISystemUiResolverService), typeof(IWidgetWrapperViewModelService), typeof(IModuleImageResolverService),
            typeof(IProductWidgetCleanupService), typeof(IPortNotRespondingDialogService), typeof(IDeviceErrorResolverService),
            typeof(IUpdateUtilityResolverService), typeof(IFirmwareUpdateDriverService), typeof(IErrorFlagsTranslatorManager),
            typeof(IAssemblyInfoManager), typeof(IPortfolioConfigurationHolder), typeof(IConnectionManager),
        ];
        Assert.All(services, service => Assert.IsAssignableFrom(service, container.Resolve(service)));
        Assert.Contains(container.Registrations, registration =>
            registration.RegisteredType == typeof(IElectronicPortChangeHandler) && registration.MappedToType == typeof(ElectronicPortChangeHandler));
    }

    /// <summary>
    /// The start project's App.config is the test process's config file (copied by the project): the settings
    /// class reads its values from it, as ApplicationLoader reads the culture and the modes.
    /// </summary>
    [Fact]
    public void TheShippedAppConfigIsReadThroughTheSettingsClass()
    {
        var settings = (ApplicationSettingsBase)typeof(ApplicationLoader).Assembly.GetType("BelnoVia.Properties.Settings")
            .GetProperty("Default").GetValue(null);

        Assert.Equal(("en-US", false, false), ((string)settings["Culture"], (bool)settings["IsDevelopment"], (bool)settings["IsAdvancedMode"]));
        Assert.NotNull(ConfigurationManager.GetSection("applicationSettings/BelnoVia.Properties.Settings"));
    }
}
