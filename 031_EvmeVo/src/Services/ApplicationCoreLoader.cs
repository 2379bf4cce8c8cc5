/*
 * Builds the application's Unity dependency-injection setup and then fills a portfolio
 * configuration holder with fixed data. Load creates a root container in the static IoCContainer
 * and lets the supplied platform registrar and PlatformCoreRegistrar register into it. It then
 * discovers one module registrar per subdirectory of "Modules" through MEF, gives each module its
 * own UnityContainer, and registers that module's context in the root container by name. One
 * PollingPauseManager instance is then shared by the root and every module container. Initialize
 * depends on Load having run, because it resolves the holder from IoCContainer.
 */
using System;
using System.Collections.Concurrent;
using System.Reflection;
using System.ComponentModel.Composition.Hosting;
using System.ComponentModel.Composition.Primitives;
using System.Collections.Generic;
using System.Linq;
using EvmeVo.KnowledgeBase;
using log4net;
using EvmeVo.General;
using System.IO;
using System.Threading.Tasks;
using EvmeVo.Holders;
using CylaTo;
using LorsaLix.Dtos;
using EvmeVo.Dtos;
using System.Collections.Immutable;
using Unity;
using Unity.Injection;
using Unity.Lifetime;
using EvmeVo.Businesses;
using LorsaLix;
using GeneralModuleCore.Services;
using CylaTo.Module;

namespace EvmeVo.Services
{
    public class ApplicationCoreLoader
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Static and shared by every instance of the loader. It stays null until RegisterUnity
        /// runs, and each Load call replaces it with a new container.
        /// </summary>
        public static UnityContainer IoCContainer;

        /// <summary>
        /// isDevelopment is passed unchanged to the platform registrar, the core registrar and
        /// every module registrar.
        /// </summary>
        public void Load(IModuleRegistrar platformRegistrar, bool isDevelopment)
        {
            RegisterUnity(platformRegistrar, isDevelopment);
        }

        /// <summary>
        /// The advanced-mode flag changes nothing in the device configuration.
        /// </summary>
        public void Initialize(bool isAdvancedMode)
        {
            // Should be executed only after LoadModules
            UpdateDeviceConfiguration();
        }

        /// <summary>
        /// Builds a PortfolioConfigurationDto with id 1 and two tables: one keyed by ElectronicType
        /// and one keyed by ProductType. Each value holds two lists of ids. Every electronic entry
        /// fills only the first list. Only the MR-15-30 and MR-10-30 product entries fill the
        /// second list instead. Dictionary.Add throws ArgumentException if two keys compare equal,
        /// so a new entry must not duplicate an existing key.
        /// </summary>
        private void UpdateDeviceConfiguration()
        {
            // If Load has not run yet, IoCContainer is null and this line throws a
            // NullReferenceException.
            var portfolioHolder = IoCContainer.Resolve<IPortfolioConfigurationHolder>();

            var id = 1;
            Dictionary<ElectronicType, PortfolioConfigurationSystemsDto> electronicConfigurationCollection = new();
            // ImmutableList.Create keeps the ids in the order written. For example, ICC-4C stores
            // 1007 before 1005. ICC-4C and ICC-1C list the same eight ids, and ECC-1C lists five
            // of them.
            electronicConfigurationCollection.Add(new ElectronicType("MR-E-2", null),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(1, 2, 3, 5), ImmutableList<long>.Empty));
            electronicConfigurationCollection.Add(new ElectronicType("XPR-Driver", null),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(2), ImmutableList<long>.Empty));
            electronicConfigurationCollection.Add(new ElectronicType("Gardasoft-Driver", null),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(1, 2), ImmutableList<long>.Empty));
            electronicConfigurationCollection.Add(new ElectronicType("GenICamCamera", null),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(1, 2), ImmutableList<long>.Empty));
            electronicConfigurationCollection.Add(new ElectronicType("GenICamGardasoftSetup", null),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(1), ImmutableList<long>.Empty));
            electronicConfigurationCollection.Add(new ElectronicType("FoVSetup", null),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(1), ImmutableList<long>.Empty));
            electronicConfigurationCollection.Add(new ElectronicType("FaceDetectionSetup", null),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(1, 2), ImmutableList<long>.Empty));
            electronicConfigurationCollection.Add(new ElectronicType("ICC-4C", null),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(1001, 1002, 1003, 1007, 1005, 1006, 1004, 1008), ImmutableList<long>.Empty));
            electronicConfigurationCollection.Add(new ElectronicType("ECC-1C", null),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(1001, 1002, 1005, 1006, 1004), ImmutableList<long>.Empty));
            electronicConfigurationCollection.Add(new ElectronicType("ICC-1C", null),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(1001, 1002, 1003, 1007, 1005, 1006, 1004, 1008), ImmutableList<long>.Empty));
            // This entry's single id comes from a shared constant rather than a literal.
            electronicConfigurationCollection.Add(new ElectronicType("ElE4Driver", null),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(LorsaLixConstants.ElE4Systems.FocalPower), ImmutableList<long>.Empty));

            Dictionary<ProductType, PortfolioConfigurationSystemsDto> productConfigurationCollection = new();
            // The id lists here go into the second constructor argument, and the first list is
            // left empty.
            productConfigurationCollection.Add(new ProductType("MR-15-30"),
                new PortfolioConfigurationSystemsDto(ImmutableList<long>.Empty, ImmutableList.Create<long>(6, 7, 9, 10, 12, 14)));
            productConfigurationCollection.Add(new ProductType("MR-10-30"),
                new PortfolioConfigurationSystemsDto(ImmutableList<long>.Empty, ImmutableList.Create<long>(6, 7, 9, 10, 12, 14)));
            productConfigurationCollection.Add(new ProductType("XPR-Actuator (XPR-Driver)"),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(1, 3), ImmutableList<long>.Empty));
            productConfigurationCollection.Add(new ProductType("XPR-20 (XPR-Driver)"),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(1, 3), ImmutableList<long>.Empty));
            productConfigurationCollection.Add(new ProductType("XPR-25 (XPR-Driver)"),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(1, 3), ImmutableList<long>.Empty));
            productConfigurationCollection.Add(new ProductType("XPR-33 (XPR-Driver)"),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(1, 3), ImmutableList<long>.Empty));
            productConfigurationCollection.Add(new ProductType("XPR-9-2P (XPR-Driver)"),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(1, 3), ImmutableList<long>.Empty));
            productConfigurationCollection.Add(new ProductType("EL-10-30 (Talvedex)"),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(3, 4), ImmutableList<long>.Empty));
            productConfigurationCollection.Add(new ProductType("EL-10-30-C (Talvedex)"),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(3, 4), ImmutableList<long>.Empty));
            productConfigurationCollection.Add(new ProductType("EL-10-30-TC (Talvedex)"),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(3, 4), ImmutableList<long>.Empty));
            productConfigurationCollection.Add(new ProductType("EL-16-40-TC (Talvedex)"),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(3, 4), ImmutableList<long>.Empty));
            productConfigurationCollection.Add(new ProductType("EL-16-40-OF (Talvedex)"),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(3, 4), ImmutableList<long>.Empty));
            productConfigurationCollection.Add(new ProductType("Unknown lens (Talvedex)"),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(3, 4), ImmutableList<long>.Empty));
            // Product keys are plain strings passed to ProductType. They are written with
            // "ICC-4c", while the electronic key above is "ICC-4C", so each spelling must match
            // whatever lookups the holder's users perform.
            productConfigurationCollection.Add(new ProductType("EL-10-30-C (ICC-4c)"),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(1, 2, 6, 5, 13), ImmutableList<long>.Empty));
            productConfigurationCollection.Add(new ProductType("EL-10-30-TC (ICC-4c)"),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(1, 2, 6, 5, 13), ImmutableList<long>.Empty));
            productConfigurationCollection.Add(new ProductType("EL-12-30-TC (ICC-4c)"),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(1, 2, 6, 5, 13), ImmutableList<long>.Empty));
            productConfigurationCollection.Add(new ProductType("EL-16-40-TC (ICC-4c)"),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(1, 2, 6, 5, 13), ImmutableList<long>.Empty));
            productConfigurationCollection.Add(new ProductType("EL-16-40-GTC (ICC-4c)"),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(1, 2, 6, 5, 13), ImmutableList<long>.Empty));
            productConfigurationCollection.Add(new ProductType("EL-09-30-TC (ICC-4c)"),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(1, 2, 6, 5, 13), ImmutableList<long>.Empty));
            productConfigurationCollection.Add(new ProductType("EL-42-SMA (ICC-4c)"),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(1, 2, 6, 14), ImmutableList<long>.Empty));
            productConfigurationCollection.Add(new ProductType("Unknown device (ICC-4c)"),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(1, 2, 8), ImmutableList<long>.Empty));
            productConfigurationCollection.Add(new ProductType("XPR AUTO (ICC-4c)"),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(1, 3, 2, 8, 6), ImmutableList<long>.Empty));
            productConfigurationCollection.Add(new ProductType("XPR-20 (ICC-4c)"),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(3, 9, 10, 2, 6, 4, 8, 11, 12), ImmutableList<long>.Empty));
            productConfigurationCollection.Add(new ProductType("FMR-20 (ICC-4c)"),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(3, 9, 10, 2, 6, 4, 8, 11, 12), ImmutableList<long>.Empty));
            productConfigurationCollection.Add(new ProductType("XPR-25 (ICC-4c)"),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(3, 9, 10, 2, 6, 4, 8), ImmutableList<long>.Empty));
            productConfigurationCollection.Add(new ProductType("XPR-33 (ICC-4c)"),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(3, 9, 10, 2, 6, 4, 8), ImmutableList<long>.Empty));
            productConfigurationCollection.Add(new ProductType("XPR-9-2P (ICC-4c)"),
                new PortfolioConfigurationSystemsDto(ImmutableList.Create<long>(3, 6, 4, 8), ImmutableList<long>.Empty));

            // The two Dictionary instances are passed to the DTO as they are, not converted to
            // immutable collections.
            var configuration = new PortfolioConfigurationDto(id, electronicConfigurationCollection, productConfigurationCollection);

            // Calling Initialize again rebuilds an identical configuration and passes it to the
            // holder again.
            portfolioHolder.UpdateConfiguration(configuration);
        }

        /// <summary>
        /// The order of steps matters. RegisterSingletonAcrossModules resolves each module's
        /// context from the root container, and those contexts exist only after
        /// RegisterModulesUnity has run.
        /// </summary>
        private void RegisterUnity(IModuleRegistrar platformRegistrar, bool isDevelopment)
        {
            IoCContainer = new UnityContainer();
            // The host's registrations go in before PlatformCoreRegistrar's. In Unity a later
            // registration of the same type and name replaces the earlier one.
            platformRegistrar.Register(IoCContainer, isDevelopment);
            new PlatformCoreRegistrar().Register(IoCContainer, isDevelopment);

            var registrars = LoadModules();
            RegisterModulesUnity(registrars, isDevelopment);

            // Setup singleton services for modules and platform
            RegisterSingletonAcrossModules<IPollingPauseManager>(registrars, new PollingPauseManager());
        }

        /// <summary>
        /// Registers the same instance under TType in the root container and in every module
        /// container, so resolving TType anywhere yields one shared object. Each module's context
        /// is looked up by registrar.Id, while RegisterModulesUnity registered it under
        /// moduleContext.Id.Type. These two names must agree, or Resolve fails for that module.
        /// </summary>
        private void RegisterSingletonAcrossModules<TType>(
            IList<IModuleRegistrar> registrars,
            TType instance)
        {
            IoCContainer.RegisterInstance(instance);
            foreach (IModuleRegistrar registrar in registrars)
            {
                IoCContainer.Resolve<ModuleContextDto>(registrar.Id).Context.RegisterInstance(instance);
            }
        }

        /// <summary>
        /// Each module gets a new, independent UnityContainer rather than a child of the root
        /// container. As a result, a module sees root services only when they are registered into
        /// its container explicitly, as RegisterPlatformsServices and
        /// RegisterSingletonAcrossModules do.
        /// </summary>
        private void RegisterModulesUnity(IList<IModuleRegistrar> registrars, bool isDevelopment)
        {
            foreach (var registrar in registrars)
            {
                var moduleContext = new ModuleContextDto(new UnityContainer(), new ElectronicType(registrar.Id, null));
                // Registered as a named ModuleContextDto in the root container, so several modules
                // can coexist under different names.
                IoCContainer.RegisterInstance(moduleContext.Id.Type, moduleContext);
                registrar.Register(moduleContext.Context, isDevelopment);

                // These registrations run after the module's own registrar. They therefore replace
                // any ModuleContextDto or IContextResolver registration the module made with the
                // same name.
                RegisterPlatformsServices(moduleContext);
            }
        }

        private static void RegisterPlatformsServices(ModuleContextDto moduleContext)
        {
            moduleContext.Context.RegisterInstance(moduleContext);
            // ContextResolver is created at most once per module container. Right after Unity
            // constructs it, Unity calls its PostConstructor method with this module's container
            // as the argument.
            moduleContext.Context.RegisterType<IContextResolver, ContextResolver>(
                new ContainerControlledLifetimeManager(),
                new InjectionMethod("PostConstructor", moduleContext.Context));
        }

        /// <summary>
        /// Scans only the immediate subdirectories of "Modules". If that folder does not exist,
        /// Directory.GetDirectories throws DirectoryNotFoundException and Load fails.
        /// </summary>
        private IList<IModuleRegistrar> LoadModules()
        {
            // Resolved against the application base directory, so modules are found next to the
            // executable regardless of the current working directory.
            var directories = Directory.GetDirectories(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Modules"));
            return LoadModules(directories);
        }

        /// <summary>
        /// Composes the module directories in parallel, so the returned order is not fixed and may
        /// differ between runs. A directory that yields no registrar, or whose export query fails,
        /// is logged and skipped. A directory exporting more than one registrar makes Single throw.
        /// Parallel.ForEach then rethrows that error inside an AggregateException.
        /// </summary>
        private List<IModuleRegistrar> LoadModules(string[] directories)
        {
            ConcurrentBag<IModuleRegistrar> moduleRegistrars = new();

            Parallel.ForEach(directories, (string moduleDirectory) =>
            {
                // ToList materializes the exports so they can be counted and indexed. A null
                // result from ComposeRegistrar means the composition failed.
                var moduleRegistrarCollection = ComposeRegistrar(moduleDirectory)?.ToList();
                if (moduleRegistrarCollection == null || !moduleRegistrarCollection.Any())
                {
                    Logger.Warn("Module not recognized");

                    return;
                }

                var moduleRegistrar = moduleRegistrarCollection.Single();
                // Reading Metadata does not create the registrar. Only .Value on the next lines
                // instantiates it through MEF.
                Logger.Info($"Module name: {moduleRegistrar.Metadata.Id}, Version: {moduleRegistrar.Metadata.Version}");

                // The lock serializes access to the shared LoadedModules collection from the
                // parallel workers. It also keeps each module id and its registrar added as one
                // step.
                lock (EvmeVoConstants.LoadedModules)
                {
                    EvmeVoConstants.LoadedModules.Add(moduleRegistrar.Metadata.Id);
                    moduleRegistrars.Add(moduleRegistrar.Value);
                }
            });

            return moduleRegistrars.ToList();
        }

        private IEnumerable<Lazy<IModuleRegistrar, IModuleRegistrarMetadata>> ComposeRegistrar(
            string moduleDirectory)
        {
            // Each directory gets its own catalog and composition container, so one module's parts
            // are never mixed with another's exports.
            var cat = new AggregateCatalog
            {
                Catalogs =
                {
                    new DirectoryCatalog(moduleDirectory)
                }
            };

            var container = new CompositionContainer(cat);

            // Only exceptions thrown by GetExports are caught here. The caller treats the null
            // return the same as a directory with no registrar.
            try
            {
                return container.GetExports<IModuleRegistrar, IModuleRegistrarMetadata>();
            }
            catch (Exception e)
            {
                HandleInitializationException(e);

                return null;
            }
        }

        /// <summary>
        /// Logs the top-level error first. For a ReflectionTypeLoadException it also logs each
        /// entry of LoaderExceptions, which hold the individual type-load failures that the outer
        /// exception only summarizes. The method does not rethrow, so loading continues with the
        /// other directories.
        /// </summary>
        private void HandleInitializationException(Exception exception)
        {
            Logger.Error("Error occured while loading modules.", exception);

            if ((exception as ReflectionTypeLoadException) != null)
            {
                var reflectionException = exception as ReflectionTypeLoadException;

                Exception[] loaderExceptions = reflectionException.LoaderExceptions;

                foreach (var loaderException in loaderExceptions)
                {
                    Logger.Error("Loader exception error.", loaderException);
                }
            }
        }
    }
}
