using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using CylaTo.Module;
using FenbeZa.Device;
using FenbeZa.Dto;
using FenbeZa.Holders;
using FenbeZa.Module;
using FenbeZa.Mvvm.Models.FocalPower;
using FenbeZa.Mvvm.ViewExecutors;
using FenbeZa.Mvvm.ViewExecutors.FocalPower;
using FenbeZa.Mvvm.ViewModels.FocalPower;
using FenbeZa.Redux.Actions.FocalPower;
using FenbeZa.Services;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;
using GeneralModuleUi.Services;
using LorsaLix;
using LorsaLix.Device;
using LorsaLix.Dtos;
using Unity;
using Unity.Lifetime;
using Unity.Resolution;
using Xunit;
using ZalvaNex.Utils;

namespace FenbeZa.Tests
{
    /// <summary>What the host registers in every module container: a resolver over that container.</summary>
    public class ModuleContextResolver : IContextResolver
    {
        [Dependency] public IUnityContainer Container { get; set; }
        public T Resolve<T>(params ResolverOverride[] parameters) => Container.Resolve<T>(parameters);
        public T Resolve<T>() => Container.Resolve<T>();
        public IList<T> ResolveAll<T>() => Container.ResolveAll<T>().ToList();
        public T Resolve<T>(string id) => Container.Resolve<T>(id);
    }

    /// <summary>Answers the file dialogs with fixed paths.</summary>
    public class FixedFileHandler(string path) : IFileHandlerManager
    {
        public string GetFilePathWithOpenFileDialog(string extension, string filter) => path;
        public string GetFilePathWithSaveFileDialog(string fileName, string extension, string filter) => path;
        public string GetFolderPath() => Path.GetDirectoryName(path);
    }

    /// <summary>A driver that records the calls it gets; its stored configuration reads back as the given lines.</summary>
    public class RecordingDriver(params string[] lines) : Castle.DynamicProxy.IInterceptor
    {
        public readonly List<string> Calls = new();

        public void Intercept(Castle.DynamicProxy.IInvocation invocation)
        {
            Calls.Add($"{invocation.Method.Name}({string.Join(",", invocation.Arguments)})");
            invocation.ReturnValue = invocation.Method.Name == "ReadConfiguration" ? lines : null;
        }
    }

    public class ModuleTests
    {
        private static readonly EntityId DriverId = new EntityId(7, "driver");

        /// <summary>Registers the module as the host does (development mode) and connects one driver.</summary>
        internal static UnityContainer ConnectedModule(out ISpecificDeviceController controller, string file = null)
        {
            var container = new UnityContainer();
            var registrar = new TalvedexDriverRegistrar();
            registrar.Register(container, true);
            container.RegisterType<IContextResolver, ModuleContextResolver>(new ContainerControlledLifetimeManager());
            container.RegisterInstance<GeneralModuleCore.Services.IPollingPauseManager>(new GeneralModuleCore.Services.PollingPauseManager());
            // The file dialogs (019's FileHandlerManager once 019 holds it) answer "cancelled" unless a test sets a file.
            container.RegisterInstance<IFileHandlerManager>(new FixedFileHandler(file));
            controller = container.Resolve<IDeviceControllerResolver>().Resolve(
                new ElectronicProperties(new ElectronicType(registrar.Id), "GARD1234"), DriverId, EConnectionType.ComPort);
            return container;
        }

        internal static void ReplaceDriver(UnityContainer container, Castle.DynamicProxy.IInterceptor driver)
        {
            var holder = container.Resolve<ITalvedexDriverDeviceControllerHolder>();
            holder.Unregister(DriverId);
            holder.Register(DriverId, new Castle.DynamicProxy.ProxyGenerator()
                .CreateInterfaceProxyWithoutTarget<ZalvaNex.Device.ITalvedexDriverDeviceController>(driver));
        }

        internal static T Executor<T>(UnityContainer container) where T : GeneralModuleUi.Mvvm.Module.ViewExecutor.IWidgetViewExecutor
        {
            var executor = container.Resolve<T>();
            executor.WidgetId = new WidgetId(new EntityId(1, "widget"), DriverId, null, null);
            executor.PostConstructor();
            return executor;
        }

        [Fact]
        public void HostFindsTheModuleUnderTheDriverTypeAndGetsAControllerForEachConnectedDriver()
        {
            var export = typeof(TalvedexDriverRegistrar).GetCustomAttributes<ExportMetadataAttribute>().Single(a => a.Name == "Id");
            Assert.Equal(LorsaLixConstants.Electronics.GardasoftDriver, export.Value);
            Assert.Equal(LorsaLixConstants.Electronics.GardasoftDriver, new TalvedexDriverRegistrar().Id);

            var container = ConnectedModule(out var controller);
            Assert.True(TalvedexDriverSdkConstants.IsDevelopment);
            var lensDriver = Assert.IsAssignableFrom<ITalvedexDriverInterceptorController>(controller);
            lensDriver.AssignProducts();

            Assert.Equal(new[] { "LENS1234" }, lensDriver.ProductTypesList.Select(product => product.SerialNumber));
            Assert.Same(controller, container.Resolve<ITalvedexDriverDeviceControllerHolder>().GetController(DriverId));
            Assert.Contains(lensDriver.GetElectronicProperties(), property => property.Id == 11);

            container.Resolve<IDeviceControllerResolver>().Unregister(DriverId);
            Assert.Null(container.Resolve<IDeviceControllerResolver>().Get(DriverId));
        }

        [Fact]
        public void FocalPowerWidgetsReadAndWriteTheDriver()
        {
            var container = ConnectedModule(out _);
            var continuous = Executor<IFocalSystemContinuousModeViewExecutor>(container);
            continuous.GetValuesFromDevice().Wait();
            continuous.FocalPowerSetToDevice(17.5f).Wait();
            var switched = Executor<IFocalSystemSwitchedModeViewExecutor>(container);
            switched.GetValuesFromDevice().Wait();

            Assert.Equal(17.5f, continuous.Model.FocalPower);
            Assert.Equal(10f, continuous.GetFocalPowerMinimum().Result);
            Assert.Equal(20f, continuous.GetFocalPowerMaximum().Result);
            Assert.Equal((12f, 10f), (switched.Model.ActiveFocalPower, switched.Model.IdleFocalPower));
        }

        [Fact]
        public void AnalogProfileIsWrittenOnlyWithPointsInsideTheLensLimits()
        {
            var container = ConnectedModule(out _);
            var driver = new RecordingDriver();
            ReplaceDriver(container, driver);
            var executor = Executor<IFocalSystemAnalogModeViewExecutor>(container);
            var notes = new List<string>();
            executor.ShowNotificationEvent += (text, type, ms) => notes.Add(text);
            executor.SetFocalPowerBoundaries(10f, 20f);
            executor.Model.IsAnalogTransition = true;
            executor.Model.StepPoints = new(new[] { new FocalAnalogDataRow(0, 15f, 1f), new FocalAnalogDataRow(1, 25f, 5f) });

            executor.SetToDevice().Wait();
            Assert.Equal(new[] { "Focal power is out of range (1, 10 - 20)" }, notes);
            Assert.Empty(driver.Calls);

            executor.UpdateStepPoints(new(new[] { new FocalAnalogDataRow(1, 25f, 12f) }));
            executor.SetToDevice().Wait();
            Assert.Equal(new[] { "SetAnalogNumberOfPoints(2)", "SetAnalogPoint(0,1,15)", "SetAnalogPoint(1,10,20)", "SetAnalogMode()" }, driver.Calls);
            Assert.Equal(100d, executor.Model.ProgressValue, 6);
        }

        [Fact]
        public void LinearAnalogPlotIsAStraightLineFromMinimumToMaximumFocalPower()
        {
            var executor = Executor<IFocalSystemAnalogModeViewExecutor>(ConnectedModule(out _));
            executor.SetFocalPowerBoundaries(1f, 5f);

            executor.IsAnalogTransitionChanged(false);

            Assert.Equal(new[] { (0d, 1d), (2d, 1.8), (4d, 2.6), (6d, 3.4), (8d, 4.2), (10d, 5d) },
                executor.Model.StepPointsChart.Select(point => (point.X, System.Math.Round(point.Y, 5))));
        }

        [Fact]
        public void WaveformChosenByShapeAndTriggerIsWrittenWithItsRange()
        {
            var container = ConnectedModule(out _);
            var driver = new RecordingDriver();
            ReplaceDriver(container, driver);
            var executor = Executor<IFocalSystemWaveformModeViewExecutor>(container);

            executor.SetToDevice(2f, -1f, "Sine wave", "Once per trigger", 100, 0).Wait();

            Assert.Equal(new[] { "WriteWaveformRange(2,-1)", "WriteWaveformParameters(OncePerTriggerWfSine,100,0)" }, driver.Calls);
            Assert.Equal((2f, -1f, 100), (executor.Model.RangeMax, executor.Model.RangeMin, executor.Model.Period));
        }

        [Fact]
        public void TemperatureWidgetPollsTheLensTemperatureWhileOpen()
        {
            var container = ConnectedModule(out _);
            var executor = Executor<ITemperatureSensorViewExecutor>(container);
            var seen = new ManualResetEventSlim();
            executor.OnModelChange += model => seen.Set();

            executor.StartUpdatingModel();
            Assert.True(seen.Wait(5000));
            executor.StopUpdatingModel();

            Assert.Equal(20f, executor.Model.LensTemperature);
        }

        [Fact]
        public void RealTimeInputReducerSwitchesEveryModeOfTheFocalPowerWidget()
        {
            var container = ConnectedModule(out _);
            var reducer = container.ResolveAll<IWidgetReducer>().Single(r => r.ActionType == typeof(FocalSystemRealTimeInputChangedAction));
            var model = new FocalSystemModel(new GeneralModuleUi.Mvvm.Module.Model.ActionButtonContextMenuItem[0], ImmutableList<string>.Empty, null, false, true)
            {
                ContinuousModeModel = new FocalSystemContinuousModeModel(false, 0),
                SwitchedModeModel = new FocalSystemSwitchedModeModel(false, 0, 0, ImmutableList<string>.Empty, null),
                WaveformModeModel = new FocalSystemWaveformModeModel(null, null, null, null),
            };

            var reduced = (FocalSystemModel)reducer.Execute(model, new FocalSystemRealTimeInputChangedAction(null, true));

            Assert.True(reduced.IsRealTime && reduced.ContinuousModeModel.IsRealTime && reduced.SwitchedModeModel.IsRealTime && reduced.WaveformModeModel.IsRealTime);
            Assert.Equal(1, reducer.Id);
        }

        [Fact]
        public void StartButtonHidesWhenTheModelEchoesRealTimeSetByTheUser()
        {
            var container = ConnectedModule(out _);
            var viewModel = new FocalSystemViewModel { ViewExecutor1 = Executor<IFocalSystemViewExecutor>(container) };
            viewModel.IsRealTimeInputEnabled = true;
            viewModel.OnViewExecutorChange(new FocalSystemModel(new GeneralModuleUi.Mvvm.Module.Model.ActionButtonContextMenuItem[0], ImmutableList<string>.Empty, null, true, true));
            Assert.False(viewModel.IsStartButtonVisibleAndEnabled);
        }

        [Fact]
        public void ConfigurationWidgetListsTheConfigurationStoredInTheDriver()
        {
            var container = ConnectedModule(out _);
            ReplaceDriver(container, new RecordingDriver("CH1,MD4,AF1.5,IF-2,IPdhcp,FL0", "No analog profile", "Step sequence: (1.5,20),(2,40)"));
            var executor = Executor<IConfigurationViewExecutor>(container);

            executor.GetConfiguration().Wait();

            Assert.Equal(new[]
            {
                ("Channel", "1"), ("Operation mode", "Step points continuous"), ("Active focal power", "1.5"),
                ("Idle focal power", "-2"), ("IP", "dhcp"), ("Trigger sense", "Active trigger sense"),
                ("Analog profile", "None"), ("Step sequence", "(1.5,20),(2,40)"),
            }, executor.Model.ConfigurationList.Select(row => (row.Key, row.Value)));
        }

        [Fact]
        public void EepromWidgetImportsAHexFileIntoItsRows()
        {
            var path = Path.Combine(Path.GetTempPath(), $"fenbeza-{System.Guid.NewGuid():N}.csv");
            File.WriteAllLines(path, new[] { "01 ,02 ,03 ,04 ,05 ,06 ,07 ,08", "# comment", "FF ,FE ,00 ,00 ,00 ,00 ,00 ,10" });
            var container = ConnectedModule(out _);
            container.RegisterInstance<IFileHandlerManager>(new FixedFileHandler(path));
            var executor = Executor<IEepromReadWriteViewExecutor>(container);
            var notes = new List<string>();
            executor.ShowNotificationEvent += (text, type, ms) => notes.Add(text);
            try
            {
                executor.ExecuteMenuItem(1);
            }
            finally
            {
                File.Delete(path);
            }

            Assert.Equal(new[] { 0, 8 }, executor.Model.EepromData.Select(row => row.Index));
            Assert.Equal(new byte[] { 0xFF, 0xFE, 0, 0, 0, 0, 0, 0x10 }, executor.Model.EepromData[1].Bytes);
            Assert.Null(executor.Model.DecodedEeprom);
            Assert.Equal(new[] { "File import success" }, notes);
        }

        [Fact]
        public void StepPointsExportedToAFileImportAgain()
        {
            var path = Path.Combine(Path.GetTempPath(), $"fenbeza-{System.Guid.NewGuid():N}.csv");
            var container = ConnectedModule(out _);
            container.RegisterInstance<IFileHandlerManager>(new FixedFileHandler(path));
            var manager = container.Resolve<IImportExportManager>();
            try
            {
                Assert.True(manager.ExportStepPoints(ImmutableList.Create(new FocalWaveformDataRow(0, 1.5f, 20), new FocalWaveformDataRow(1, -2f, 40))));
                var imported = manager.ImportStepPoints();

                Assert.Equal(new[] { (0, 1.5f, 20), (1, -2f, 40) }, imported.Select(row => (row.Index, row.FocalPower, row.Time)));
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
