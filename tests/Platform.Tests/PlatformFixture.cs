using System;
using System.IO;
using System.Collections.Immutable;
using BelnoVia.Utils;
using EvmeVo.Dtos;
using GeneralModuleUi.Redux;
using BelnoVia.General;
using BelnoVia.Redux.State;
using BelnoVia.Services;
using EvmeVo.Services;
using Redux;
using Unity;

namespace Platform.Tests;

/// <summary>
/// The test module in the Modules folder next to the executable, and a working directory elsewhere;
/// both removed and the working directory restored on dispose.
/// </summary>
internal sealed class PlatformFixture : IDisposable
{
    private readonly string _previousDirectory = Directory.GetCurrentDirectory();
    private readonly string _directory = Path.Combine(Path.GetTempPath(), "platform-tests-" + Guid.NewGuid().ToString("N"));
    private readonly string _modulesDirectory = Path.Combine(AppContext.BaseDirectory, "Modules");

    /// <summary>
    /// The loader reads the Modules folder of the application base directory, whatever the working
    /// directory is; the working directory is moved to an empty folder meanwhile.
    /// </summary>
    public static PlatformFixture LayOutModulesFolder()
    {
        var fixture = new PlatformFixture();
        var moduleDirectory = Path.Combine(fixture._modulesDirectory, "XprTestModule");
        Directory.CreateDirectory(moduleDirectory);
        Directory.CreateDirectory(fixture._directory);
        File.Copy(Path.Combine(AppContext.BaseDirectory, "PlatformTestModule.dll"), Path.Combine(moduleDirectory, "PlatformTestModule.dll"), true);
        Directory.SetCurrentDirectory(fixture._directory);
        return fixture;
    }

    /// <summary>
    /// Runs the start-up as ApplicationLoader.Load does, up to the store: the core loader with the
    /// platform registrar (development mode), then the store on the combined reducers with every
    /// module's reducers, from ApplicationLoader's initial state (its notifications list holds WPF
    /// colours, so it is left out here).
    /// </summary>
    public static IStore<ReduxState> LoadPlatformWithStore(Action<UnityContainer> registerInModules = null)
    {
        new ApplicationCoreLoader().Load(new PlatformRegistrar(), isDevelopment: true);
        var contextResolver = ApplicationCoreLoader.IoCContainer.Resolve<IPlatformContextResolver>();
        var combineReducers = contextResolver.Resolve<ICombineReducers<ReduxState>>();
        foreach (var moduleContext in contextResolver.ResolveAll<ModuleContextDto>())
        {
            registerInModules?.Invoke(moduleContext.Context);
            combineReducers.RegisterReducers(moduleContext.Id);
        }

        var initialState = new ReduxState(
            new AppWindow(1.0, null),
            new ToolboxState(new ToolboxPropertiesState(240, true), new ElectronicsState(ImmutableList<ElectronicItemState>.Empty, true, null),
                new ProductsState(ImmutableList<ProductItemState>.Empty, true, null), new DeviceSystemsState([], true)),
            new WorkspaceState(ImmutableList.Create(new DashboardState("Dashboard", ImmutableList<WidgetWrapperState>.Empty, NamingUtils.GetNewDashboardId())),
                ImmutableList<WidgetHolderItem>.Empty, 0),
            new DialogState([], true, [], true, []));
        return new Store<ReduxState>(combineReducers.Execute, initialState);
    }

    public void Dispose()
    {
        Directory.SetCurrentDirectory(_previousDirectory);
        Directory.Delete(_directory, true);
        Directory.Delete(_modulesDirectory, true);
    }
}
