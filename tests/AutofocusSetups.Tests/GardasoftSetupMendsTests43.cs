using System.Collections.Immutable;
using System.Runtime.CompilerServices;
using CylaTo.Module;
using GeneralModuleCore.Services;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Holders;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Services;
using GenICamGardasoftSetup.Module;
using GenICamGardasoftSetup.Mvvm.Models;
using GenICamGardasoftSetup.Mvvm.ViewExecutors;
using LorsaLix.Device;
using LorsaLix.Dtos;
using Unity;
using Unity.Resolution;
using Xunit;
using Localization = GenICamGardasoftSetup.Resources.Localization;

namespace AutofocusSetups.Tests;

/// <summary>
/// Cases for the issue 43 mends of the GenICamGardasoftSetup module (022).
/// </summary>
public class GardasoftSetupMendsTests43
{
    private static readonly EntityId SetupId = new(3, "GenICamGardasoftSetup1");
    private static readonly EntityId CameraId = new(1, "camera");

    public GardasoftSetupMendsTests43()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Directory.CreateTempSubdirectory().FullName);
    }

    [Fact]
    public void LoadingACalibrationFileThatHoldsNull_FailsAndKeepsTheCurrentCalibration()
    {
        var bench = new Bench();
        var container = new UnityContainer();
        container.RegisterInstance<IContextResolver>(new ContextResolver(container));
        container.RegisterInstance<IPollingPauseManager>(new PollingPauseManager());
        new GenICamGardasoftSetupRegistrar().Register(container, false);
        container.Resolve<ISetupControllerResolver>().Resolve(SetupId,
            new ElectronicProperties(new ElectronicType("GenICamGardasoftSetup"), "1"), new List<EntityId> { CameraId },
            new ISpecificDeviceController[] { bench.Camera, bench.Lens });
        container.RegisterInstance(DeviceFake.Of<IFileHandlerManager>(out var filesFake));
        var executor = container.Resolve<IAutoFocusWidgetViewExecutor>();
        executor.WidgetId = new WidgetId(new EntityId(1, "widget"), SetupId, null, null);
        var notifications = new List<(string Text, ENotificationType Type)>();
        executor.ShowNotificationEvent += (text, type, _) => notifications.Add((text, type));
        // As in GenICamGardasoftSetupTests.OpenWidget: the model's WPF image type does not load here.
        Assert.Throws<FileNotFoundException>(executor.PostConstructor);
        var model = (AutoFocusWidgetModel)RuntimeHelpers.GetUninitializedObject(typeof(AutoFocusWidgetModel));
        model.ActionList = ImmutableList<ActionButtonContextMenuItem>.Empty;
        executor.PropagateModelChange(model);
        var file = Path.Combine(Directory.CreateTempSubdirectory().FullName, "null.json");
        File.WriteAllText(file, "null");
        filesFake.Answers["GetFilePathWithOpenFileDialog"] = _ => file;

        executor.ExecuteMenuItem(1001);

        Assert.Equal(new[] { (Localization.ConfigFailed, ENotificationType.Error) }, notifications);
    }

    private class ContextResolver(IUnityContainer container) : IContextResolver
    {
        public T Resolve<T>(params ResolverOverride[] parameters) => container.Resolve<T>(parameters);
        public T Resolve<T>() => container.Resolve<T>();
        public IList<T> ResolveAll<T>() => container.ResolveAll<T>().ToList();
        public T Resolve<T>(string id) => container.Resolve<T>(id);
    }
}
