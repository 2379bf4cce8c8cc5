using System.Collections.Generic;
using System.Linq;
using BelnoVia.General;
using CylaTo.Module;
using EvmeVo.Dtos;
using EvmeVo.KnowledgeBase;
using EvmeVo.Services;
using FenbeZa.Module;
using GeneralModuleCore.Services;
using LorsaLix.Device;
using LorsaLix.Dtos;
using Unity;
using Unity.Injection;
using Unity.Lifetime;
using Xunit;

namespace Platform.Tests;

public class ElectronicPropertiesTests
{
    private sealed class NoComPorts : IComportManager
    {
        public IEnumerable<ComPort> GetAllComPorts() => new ComPort[0];
    }

    /// <summary>
    /// Adds a module to the loaded platform as the core loader does with a module of the Modules folder (its
    /// views need WPF, so MEF can't load its assembly here).
    /// </summary>
    private static void AddModule(UnityContainer root, IModuleRegistrar registrar)
    {
        var moduleContext = new ModuleContextDto(new UnityContainer(), new ElectronicType(registrar.Id, null));
        root.RegisterInstance(moduleContext.Id.Type, moduleContext);
        registrar.Register(moduleContext.Context, true);
        moduleContext.Context.RegisterInstance(moduleContext);
        moduleContext.Context.RegisterType<IContextResolver, ContextResolver>(new ContainerControlledLifetimeManager(),
            new InjectionMethod("PostConstructor", moduleContext.Context));
        moduleContext.Context.RegisterInstance(root.Resolve<IPollingPauseManager>());
    }

    /// <summary>
    /// The properties widget's list: each property the board's controller gives, under the key of the one
    /// property key of its id in the module's context.
    /// </summary>
    [Fact]
    public void TheGardasoftBoardOfDevelopmentModeListsItsPropertiesUnderTheirKeys()
    {
        using var workingDirectory = PlatformFixture.LayOutModulesFolder();
        var loader = new ApplicationCoreLoader();
        loader.Load(new PlatformRegistrar(), isDevelopment: true);
        var root = ApplicationCoreLoader.IoCContainer;
        root.RegisterInstance<IComportManager>(new NoComPorts());
        var registrar = new TalvedexDriverRegistrar();
        AddModule(root, registrar);
        EvmeVoConstants.LoadedModules.Add(registrar.Id);
        loader.Initialize(false);
        var electronics = root.Resolve<IElectronicsManager>();
        try
        {
            var board = electronics.Connect(electronics.GetAvailablePorts().Single(device => device.ElectronicItem.Properties.Type.Type == registrar.Id));
            try
            {
                var properties = electronics.GetProperties(board.Id, board.Properties.Type);
                Assert.Equal(new[] { "Type: Gardasoft-Driver", "Serial Number: GARD1234", "Firmware version: CL190 (HW01) V001" },
                     properties.Select(property => $"{property.Key}: {property.Value}"));
            }
            finally
            {
                electronics.Disconnect(board);
            }
        }
        finally
        {
            EvmeVoConstants.LoadedModules.Remove(registrar.Id);
        }
    }
}
