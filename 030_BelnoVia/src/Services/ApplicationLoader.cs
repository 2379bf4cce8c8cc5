/*
 * Boots the WPF application: sets the UI culture, loads the core container, registers a Redux
 * store built from module reducers and a fixed initial state, resolves and starts platform
 * services, then shows the main window followed by a modal splash screen. Every service comes from
 * the static ApplicationCoreLoader.IoCContainer, so Load must run before CreateExitCleanUpManager.
 * In Load the store is registered in the container before platform services and UI view models are
 * resolved. CreateExitCleanUpManager resolves services again to build the ExitCleanUpManager used
 * at shutdown.
 */
using System;
using System.Collections.Immutable;
using System.Globalization;
using System.Reflection;
using System.Threading;
using System.Windows;
using Unity;
using EvmeVo.Controllers;
using EvmeVo.Holders;
using EvmeVo.Services;
using EvmeVo.Services.Managers;
using BelnoVia.Mvvm.ViewModel;
using BelnoVia.Mvvm.Views;
using BelnoVia.Modularity.Modularity;
using BelnoVia.General;
using BelnoVia.Redux.State;
using BelnoVia.Services.Update;
using BelnoVia.Utils;
using GeneralModuleUi.Device;
using GeneralModuleUi.Hardware;
using GeneralModuleUi.Redux;
using EvmeVo;
using EvmeVo.Dtos;
using Microsoft.Extensions.Logging;
using LorsaLix;
using LorsaLix.Services;
using Redux;
using LorsaLix.Dtos;
using Settings = BelnoVia.Properties.Settings;
using Localization = BelnoVia.Resources.Localization.Localization;
using EvmeVo.Services.DeviceUi;

namespace BelnoVia.Services
{
    public class ApplicationLoader
    {
        private static readonly ILogger Logger =
            JalvinixLoggingFactory.CreateLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Bundles the platform services resolved at startup; the init-only properties are filled
        /// by ResolvePlatformServices.
        /// </summary>
        private sealed class StartupPlatformServices
        {
            public IDeviceControllerLookupService DeviceControllerLookupService { get; init; }

            public IErrorDialogTriggerManager ErrorDialogTriggerManager { get; init; }

            public IPollingOfPortsManager PollingOfPortsManager { get; init; }

            public IApplicationUpdateManager ApplicationUpdateManager { get; init; }

            public IProductManager ProductManager { get; init; }
        }

        /// <summary>
        /// Bundles the windows and view models that ShowApp wires together.
        /// </summary>
        private sealed class StartupUiServices
        {
            public MainWindow MainWindow { get; init; }

            public MainWindowViewModel MainWindowViewModel { get; init; }

            public SplashScreenWindow SplashScreenWindow { get; init; }

            public SplashScreenViewModel SplashScreenViewModel { get; init; }
        }

        public void Load()
        {
            // Set before anything else, so localized strings, such as the dashboard name in the
            // initial Redux state, are read in the configured culture.
            SetCulture();
            Logger.LogInformation("Application is Booting!");
            Logger.LogInformation("Application session context:{NewLine}{Context}", Environment.NewLine,
                CrashContextInfo.BuildEnvironmentSnapshot());

            var applicationCoreLoader = new ApplicationCoreLoader();
            // Must precede every Resolve call, because they all go through the container this
            // loads.
            applicationCoreLoader.Load(new PlatformRegistrar(), Settings.Default.IsDevelopment);

            var contextResolver = Resolve<IPlatformContextResolver>();
            // The store is registered before services and view models are resolved below.
            RegisterRedux(contextResolver);

            var platformServices = ResolvePlatformServices(contextResolver);

            // Runs after the platform services are resolved and before InitializePlatform starts
            // them.
            applicationCoreLoader.Initialize(Settings.Default.IsAdvancedMode);

            InitializePlatform(platformServices);

            var uiServices = ResolveUiServices();

            ShowApp(uiServices);
        }

        /// <summary>
        /// Resolves the services again instead of reusing those from Load, so it only works once
        /// the container is loaded; just the lookup service and product manager are passed on.
        /// </summary>
        public ExitCleanUpManager CreateExitCleanUpManager()
        {
            var contextResolver = Resolve<IPlatformContextResolver>();
            var platformServices = ResolvePlatformServices(contextResolver);
            return new ExitCleanUpManager(
                platformServices.DeviceControllerLookupService,
                platformServices.ProductManager);
        }

        /// <summary>
        /// Starts error dialog triggering and port polling, then an update check; the
        /// null-forgiving operators assume the container resolved each service.
        /// </summary>
        private void InitializePlatform(StartupPlatformServices platformServices)
        {
            platformServices.ErrorDialogTriggerManager!.Initialize();
            platformServices.PollingOfPortsManager!.Initialize();
            platformServices.ApplicationUpdateManager!.CheckForUpdate();
        }

        /// <summary>
        /// The main window is shown first so the splash screen can use it as owner; only when the
        /// splash closes with a true result does the add-electronic command run, with a null
        /// parameter.
        /// </summary>
        private void ShowApp(StartupUiServices uiServices)
        {
            ShowMainScreen(uiServices);
            if (ShowSplashScreen(uiServices) == true)
            {
                uiServices.MainWindowViewModel.ElectronicsViewModel.AddElectronicCommand.Execute(null);
            }
        }

        private void ShowMainScreen(StartupUiServices uiServices)
        {
            uiServices.MainWindow.DataContext = uiServices.MainWindowViewModel;
            // ShowSplashScreen and DialogService read this property to set dialog ownership.
            Application.Current.MainWindow = uiServices.MainWindow;
            uiServices.MainWindow.Show();
        }

        private bool? ShowSplashScreen(StartupUiServices uiServices)
        {
            uiServices.SplashScreenWindow!.Owner = Application.Current.MainWindow;
            uiServices.SplashScreenWindow!.DataContext = uiServices.SplashScreenViewModel;
            // Blocks until the splash closes and returns its DialogResult, which is null if none
            // was set.
            return uiServices.SplashScreenWindow.ShowDialog();
        }

        private static T Resolve<T>()
        {
            return ApplicationCoreLoader.IoCContainer.Resolve<T>();
        }


        private void SetCulture()
        {
            // Throws CultureNotFoundException if the setting is not a valid culture name.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(Settings.Default.Culture);
        }

        /// <summary>
        /// Registers the reducers of each module context with the combined reducer, then builds the
        /// store with its Execute method as root reducer and registers the store as a container
        /// instance.
        /// </summary>
        private void RegisterRedux(IPlatformContextResolver contextResolver)
        {
            var resolver = contextResolver.Resolve<ICombineReducers<ReduxState>>();
            foreach (var item in contextResolver.ResolveAll<ModuleContextDto>())
            {
                resolver.RegisterReducers(item.Id);
            }

            var initialState = GetInitialState();
            var store = new Store<ReduxState>(resolver.Execute, initialState);
            ApplicationCoreLoader.IoCContainer.RegisterInstance<IStore<ReduxState>>(store);
            Logger.LogInformation("Redux registered!");
        }

        /// <summary>
        /// Resolves the five startup services from the static container into one bundle.
        /// </summary>
        private StartupPlatformServices ResolvePlatformServices(IPlatformContextResolver contextResolver)
        {
            return new StartupPlatformServices()
            {
                 DeviceControllerLookupService = Resolve<IDeviceControllerLookupService>(),
                 ErrorDialogTriggerManager = Resolve<IErrorDialogTriggerManager>(),
                 PollingOfPortsManager = Resolve<IPollingOfPortsManager>(),
                 ApplicationUpdateManager = Resolve<IApplicationUpdateManager>(),
                 ProductManager = Resolve<IProductManager>(),
            };
        }

        private StartupUiServices ResolveUiServices()
        {
            return new StartupUiServices()
            {
                MainWindow = Resolve<MainWindow>(),
                MainWindowViewModel = Resolve<MainWindowViewModel>(),
                SplashScreenWindow = Resolve<SplashScreenWindow>(),
                SplashScreenViewModel = Resolve<SplashScreenViewModel>()
            };
        }

        /// <summary>
        /// Starting state: an app window with 1.0 and no notifications, plus fresh toolbox,
        /// workspace and dialog slices.
        /// </summary>
        private static ReduxState GetInitialState()
        {
            var reduxState = new ReduxState(
                new AppWindow(1.0, new NotificationPropertiesState([])),
                GetToolboxInitialState(),
                GetWorkspaceInitialState(),
                GetDialogInitialState()
            );

            return reduxState;
        }

        /// <summary>
        /// Three empty collections, with both boolean arguments set to true.
        /// </summary>
        private static DialogState GetDialogInitialState() {
            return new DialogState(
                [],
                true,
                [],
                true,
                []
            );
        }

        private static ToolboxState GetToolboxInitialState()
        {
            // Toolbox properties start at 240 with true; electronics, products and device systems
            // start empty with true, the first two also with a null last argument.
            var toolboxPropertiesInitialState = new ToolboxPropertiesState(240, true);
            var electronicsState = new ElectronicsState(ImmutableList<ElectronicItemState>.Empty, true, null);
            ProductsState productsState = new ProductsState(ImmutableList<ProductItemState>.Empty, true, null);
            DeviceSystemsState deviceSystemsState = new DeviceSystemsState([], true);
            var toolboxState = new ToolboxState(toolboxPropertiesInitialState, electronicsState, productsState, deviceSystemsState);
            return toolboxState;
        }

        private static WorkspaceState GetWorkspaceInitialState()
        {
            // Exactly one dashboard exists at start, named from the localized Dashboard string or
            // empty if that is null, with no widgets, a new id and NaN for both numeric arguments.
            var dashboards = ImmutableList.Create(
                new DashboardState(
                    Localization.Dashboard ?? "",
                    ImmutableList<WidgetWrapperState>.Empty,
                    NamingUtils.GetNewDashboardId(),
                    double.NaN,
                    double.NaN
                )
            );
            var widgetHolderItems = ImmutableList<WidgetHolderItem>.Empty;
            var workspaceState = new WorkspaceState(dashboards, widgetHolderItems, 0);
            return workspaceState;
        }
    }
}
