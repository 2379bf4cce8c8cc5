using System.Collections.Generic;
using GeneralModuleUi.Dto;
using GenICamDriverModule.Holders;
using GenICamDriverModule.Module;
using GenICamDriverModule.Mvvm.Models;
using GenICamDriverModule.Mvvm.ViewExecutors;
using GenICamDriverModule.Mvvm.ViewModels;
using LorsaLix.Dtos;
using Unity;
using Xunit;

namespace GenICam.Tests;

public class GenICamViewModelMendsTests43
{
    private static readonly EntityId CameraId = new(3, "GenICam camera 3");

    private static T Executor<T>() where T : GeneralModuleUi.Mvvm.Module.ViewExecutor.IWidgetViewExecutor
    {
        var container = ModuleHost.Load(new GenICamRegistrar(), true);
        container.Resolve<IGenICamDeviceControllerHolder>().Register(CameraId, new FakeCamera().Controller);
        var executor = container.Resolve<T>();
        executor.WidgetId = new WidgetId(new EntityId(1, "widget"), CameraId, null, null);
        executor.PostConstructor();
        return executor;
    }

    private static CameraPropertiesWidgetModel Region(int width, int offsetX, int height, int offsetY) =>
        new([], false, null, null, null, null, null, null, null)
        {
            MaxWidthOfAoI = 1920, Width = width, OffsetX = offsetX,
            MaxHeightOfAoI = 1080, Height = height, OffsetY = offsetY
        };

    [Fact]
    public void CameraProperties_ModelUpdate_WhereTheRegionGrowsWhileItsOffsetsShrink_ShowsTheNewRegion()
    {
        var viewModel = new CameraPropertiesWidgetViewModel { ViewExecutorModule = Executor<ICameraPropertiesWidgetViewExecutor>() };
        viewModel.OnViewExecutorChange(Region(1280, 640, 720, 360));

        viewModel.OnViewExecutorChange(Region(1600, 320, 960, 120));

        Assert.Equal(("1600", "320", "960", "120"), (viewModel.Width, viewModel.OffsetX, viewModel.Height, viewModel.OffsetY));
    }

    [Fact]
    public void TogglingRealTimeInput_NotifiesTheSetToDeviceButton()
    {
        var lens = new LensControlWidgetViewModel { ViewExecutorModule = Executor<ILensControlWidgetViewExecutor>() };
        var camera = new CameraPropertiesWidgetViewModel { ViewExecutorModule = Executor<ICameraPropertiesWidgetViewExecutor>() };
        var changed = new List<string>();
        lens.PropertyChanged += (_, e) => changed.Add("Lens." + e.PropertyName);
        camera.PropertyChanged += (_, e) => changed.Add("Camera." + e.PropertyName);

        lens.IsRealTimeInputEnabled = true;
        camera.IsRealTimeInputEnabled = true;

        Assert.Contains("Lens." + nameof(LensControlWidgetViewModel.IsSetToDeviceEnabled), changed);
        Assert.Contains("Camera." + nameof(CameraPropertiesWidgetViewModel.IsSetToDeviceEnabled), changed);
    }
}
