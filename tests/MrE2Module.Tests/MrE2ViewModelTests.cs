using System.Reflection;
using GeneralModuleUi.Mvvm.Module.Model;
using MrE2Module.Mvvm.Models.ControlModeStage;
using MrE2Module.Mvvm.Models.InputConditioningStage;
using MrE2Module.Mvvm.Models.OutputStage;
using MrE2Module.Mvvm.ViewExecutors.ControlModeStage;
using MrE2Module.Mvvm.ViewExecutors.InputConditioningStage;
using MrE2Module.Mvvm.ViewExecutors.OutputStage;
using MrE2Module.Mvvm.ViewModels.ControlModeStage;
using MrE2Module.Mvvm.ViewModels.InputConditioningStage;
using MrE2Module.Mvvm.ViewModels.OutputStage;
using MrE2ModuleSdk.Dto;
using Xunit;

namespace MrE2Module.Tests;

/// <summary>
/// A view executor of any interface: records every call, gives Model and MvvmModel the model it
/// was made with and answers the rest with defaults.
/// </summary>
public class ExecutorFake : DispatchProxy
{
    public List<(string Name, object[] Args)> Calls { get; } = new();
    public object Model { get; set; }

    public static (T Executor, ExecutorFake Fake) Of<T>(object model) where T : class
    {
        var executor = Create<T, ExecutorFake>();
        var fake = (ExecutorFake)(object)executor;
        fake.Model = model;
        return (executor, fake);
    }

    protected override object Invoke(MethodInfo targetMethod, object[] args)
    {
        lock (Calls)
            Calls.Add((targetMethod.Name, args));
        if (targetMethod.Name is "get_Model" or "get_MvvmModel") return Model;
        var type = targetMethod.ReturnType;
        if (type == typeof(Task)) return Task.CompletedTask;
        return type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
    }
}

/// <summary>
/// The MR-E-2 view models, with their executors faked, as the module builds them
/// (executor set, then PostConstructor).
/// </summary>
public class MrE2ViewModelTests
{
    [Fact]
    public void AnglePidSetValues_FlagsACutOffFrequencyAbove5000AsInvalid()
    {
        var (executor, fake) = ExecutorFake.Of<IControlModeAnglePidViewExecutor>(new ControlModeAnglePidModel(0f, 0f, 0f));
        var viewModel = new ControlModeAnglePidViewModel(EAxis.Horizontal) { ViewExecutor1 = executor };
        viewModel.PostConstructor();
        viewModel.PGain = "1";
        viewModel.CutOffFrequencyText = "6000";

        viewModel.SetValues();

        Assert.False((bool)fake.Calls.Single(call => call.Name == "SetValues").Args[4]);
    }

    [Fact]
    public void ResonantAmplitudeSetValues_FlagsADesiredAmplitudeAbove12Point5AsInvalid()
    {
        var (executor, fake) = ExecutorFake.Of<IControlModeResonantAmplitudeViewExecutor>(
            new ControlModeResonantAmplitudeModel(true, 0f, 0f, 0f, 0f));
        var viewModel = new ControlModeResonantAmplitudeViewModel(EAxis.Vertical) { ViewExecutor1 = executor };
        viewModel.PostConstructor();
        viewModel.DesiredMechanicalAmplitudeText = "13";

        viewModel.SetValues();

        Assert.False((bool)fake.Calls.Single(call => call.Name == "SetValues").Args[2]);
    }

    [Fact]
    public void StartButtons_BeforeTheModelGaveASelectionWriteNothingAndDoNotThrow()
    {
        var inputConditioning = new InputConditioningViewModel();
        var outputSignal = new OutputSignalViewModel();

        inputConditioning.SetToDevice();
        outputSignal.SetToDevice();
    }

    [Fact]
    public void StartButtons_HideWhenTheModelEchoesRealTimeSetByTheUser()
    {
        var (outputSignalExecutor, _) = ExecutorFake.Of<IOutputSignalViewExecutor>(null);
        var outputSignal = new OutputSignalViewModel { ViewExecutor1 = outputSignalExecutor };
        outputSignal.IsRealTimeInputEnabled = true;
        outputSignal.OnViewExecutorChange(new OutputSignalModel(new ActionButtonContextMenuItem[0], null, null, null, true));
        Assert.False(outputSignal.IsStartButtonVisibleAndEnabled);

        var (inputConditioningExecutor, _) = ExecutorFake.Of<IInputConditioningViewExecutor>(null);
        var inputConditioning = new InputConditioningViewModel { ViewExecutor1 = inputConditioningExecutor };
        inputConditioning.IsRealTimeInputEnabled = true;
        inputConditioning.OnViewExecutorChange(new InputConditioningModel(new ActionButtonContextMenuItem[0], null, null, null, true));
        Assert.False(inputConditioning.IsStartButtonVisibleAndEnabled);
    }
}
