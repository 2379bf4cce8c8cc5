/*
 * Coordinates a focal-system widget made of four child mode view models (continuous, switched,
 * analog and waveform) and a view executor. When no lens configuration is present, the
 * set-to-device command sends the four typed limits and then re-runs registration. Otherwise it
 * forwards the command to the child whose localized mode name matches the selection.
 * PostConstructor initialises the children and attaches their models to the parent model;
 * PostRegistration then checks the lens state before handing focal power boundaries to the
 * children and reading device values. OnViewExecutorChange copies model state back into the
 * bindable properties.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Windows.Input;
using FenbeZa.Mvvm.Models.FocalPower;
using FenbeZa.Mvvm.ViewExecutors.FocalPower;
using FenbeZa.Utils;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using Prism.Commands;
using Unity;
using FenbeZa.Resources;

namespace FenbeZa.Mvvm.ViewModels.FocalPower;

public class FocalSystemViewModel
    : AbstractWidgetViewModel<
        IFocalSystemViewExecutor,
        FocalSystemModel,
        FocalSystemViewModel
    >
{
    private ImmutableList<string> _operationModes;
    private string _selectedOperationMode;
    private bool _isRealTimeInputEnabled;
    private bool _isLensConfigured;
    private bool _isRealTimeInputAllowed;

    public ICommand SetToDeviceCommand { get; set; }

    /// <summary>
    /// The four limits start at 0 and are used only by SetToDevice while the lens is not
    /// configured.
    /// </summary>
    private FloatDataModel _minimumFocalPower = new FloatDataModel(0);

    private FloatDataModel _maximumFocalPower = new FloatDataModel(0);

    private FloatDataModel _minimumCurrent = new FloatDataModel(0);

    private FloatDataModel _maximumCurrent = new FloatDataModel(0);

    private bool _isStartButtonVisibleAndEnabled = true;

    public FocalSystemViewModel()
    {
        SetToDeviceCommand = new DelegateCommand(SetToDevice);
    }

    /// <summary>
    /// With no lens configuration, the limits go out in the order minimum current, maximum current,
    /// minimum focal power, maximum focal power. PostRegistration then rechecks the configuration,
    /// and the return skips mode dispatch.
    /// </summary>
    private void SetToDevice()
    {
        if (!IsLensConfigured)
        {
            ViewExecutorModule.SetNoEepromConfiguration(
                _minimumCurrent.Value,
                _maximumCurrent.Value,
                _minimumFocalPower.Value,
                _maximumFocalPower.Value
            );
            PostRegistration();
            return;
        }

        // A child is reached only when the selection equals one of these four localized strings
        // exactly; a selection matching none of them sends nothing.
        if (SelectedOperationMode.Equals(Localization.ContinuousMode))
        {
            ContinuousModeViewModel.SetToDevice();
        }
        if (SelectedOperationMode.Equals(Localization.SwitchedMode))
        {
            SwitchedModeViewModel.SetToDevice();
        }
        if (SelectedOperationMode.Equals(Localization.WaveformMode))
        {
            WaveformModeViewModel.SetToDevice();
        }
        if (SelectedOperationMode.Equals(Localization.AnalogMode))
        {
            AnalogModeViewModel.SetToDevice();
        }
    }

    /// <summary>
    /// Only the continuous child is resolved by a named registration; the other three use the
    /// default registration for their type.
    /// </summary>
    [Dependency(FenbeZaConstants.FocalSystemContinuousModeViewModelSpecificName)]
    public FocalSystemContinuousModeViewModel ContinuousModeViewModel { get; set; }

    [Dependency]
    public FocalSystemSwitchedModeViewModel SwitchedModeViewModel { get; set; }

    [Dependency]
    public FocalSystemAnalogModeViewModel AnalogModeViewModel { get; set; }

    [Dependency]
    public FocalSystemWaveformModeViewModel WaveformModeViewModel { get; set; }

    public ImmutableList<string> OperationModes
    {
        get => _operationModes;
        set => SetProperty(ref _operationModes, value);
    }

    public bool IsStartButtonVisibleAndEnabled
    {
        get { return _isStartButtonVisibleAndEnabled; }
        set { SetProperty(ref _isStartButtonVisibleAndEnabled, value); }
    }

    public bool IsLensConfigured
    {
        get => _isLensConfigured;
        set => SetProperty(ref _isLensConfigured, value);
    }

    /// <summary>
    /// The executor is told to toggle on every assignment, even when the value is unchanged. For
    /// that reason OnViewExecutorChange assigns only when the model differs.
    /// </summary>
    public bool IsRealTimeInputEnabled
    {
        get => _isRealTimeInputEnabled;
        set
        {
            ViewExecutorModule.ToggleRealTime(value);
            SetProperty(ref _isRealTimeInputEnabled, value);
        }
    }

    public bool IsRealTimeInputAllowed
    {
        get => _isRealTimeInputAllowed;
        set => SetProperty(ref _isRealTimeInputAllowed, value);
    }

    /// <summary>
    /// The executor is notified only on a real change, and after the new value is stored, so a
    /// repeated selection causes no second OperationModeChanged call.
    /// </summary>
    public string SelectedOperationMode
    {
        get => _selectedOperationMode;
        set
        {
            if (_selectedOperationMode != value)
            {
                SetProperty(ref _selectedOperationMode, value);
                ViewExecutorModule.OperationModeChanged(value);
            }
        }
    }

    /// <summary>
    /// The limits are bound as text: the getter returns the FloatDataModel's representation, and
    /// the setter routes the string through the SetProperty overload for FloatDataModel fields.
    /// </summary>
    public string MaximumCurrent
    {
        get => _maximumCurrent.Representation;
        set => SetProperty(ref _maximumCurrent, value, 3);
    }

    public string MinimumCurrent
    {
        get => _minimumCurrent.Representation;
        set => SetProperty(ref _minimumCurrent, value, 3);
    }

    public string MinimumFocalPower
    {
        get => _minimumFocalPower.Representation;
        set => SetProperty(ref _minimumFocalPower, value, 3);
    }

    public string MaximumFocalPower
    {
        get => _maximumFocalPower.Representation;
        set => SetProperty(ref _maximumFocalPower, value, 3);
    }

    /// <summary>
    /// Each pair matches a view-model selector with the model selector at the same level. The first
    /// pair is the parent itself, and the last reaches the continuous-mode child nested inside the
    /// waveform child.
    /// </summary>
    protected override IList<(
        Func<FocalSystemViewModel, IWidgetViewModel>,
        Func<FocalSystemModel, AbstractWidgetModel>
    )> ViewModelsFunctionEventList =>
        new List<(
            Func<FocalSystemViewModel, IWidgetViewModel>,
            Func<FocalSystemModel, AbstractWidgetModel>
        )>
        {
            (viewModel => viewModel, model => model),
            // Simple Modes
            (viewModel => viewModel.ContinuousModeViewModel, model => model.ContinuousModeModel),
            (viewModel => viewModel.SwitchedModeViewModel, model => model.SwitchedModeModel),
            (viewModel => viewModel.AnalogModeViewModel, model => model.AnalogModeModel),
            (viewModel => viewModel.WaveformModeViewModel, model => model.WaveformModeModel),
            // Nested modes
            (
                viewModel => viewModel.WaveformModeViewModel.ContinuousModeViewModel,
                model => model.WaveformModeModel.ContinuousModeModel
            ),
        };

    /// <summary>
    /// All child platforms are initialised before any child PostConstructor runs. After that, the
    /// children's models are read from their platforms and attached to the parent model, before the
    /// base call. Each cast throws if a platform holds a model of another type.
    /// </summary>
    public override void PostConstructor()
    {
        ContinuousModeViewModel.ViewExecutorPlatform.PostConstructor();
        SwitchedModeViewModel.ViewExecutorPlatform.PostConstructor();
        // Like the other children, the analog mode initialises through ViewExecutorPlatform.
        AnalogModeViewModel.ViewExecutorPlatform.PostConstructor();
        WaveformModeViewModel.ViewExecutorPlatform.PostConstructor();

        ContinuousModeViewModel.PostConstructor();
        SwitchedModeViewModel.PostConstructor();
        AnalogModeViewModel.PostConstructor();
        WaveformModeViewModel.PostConstructor();

        FocalSystemModel parentModel = (FocalSystemModel)ViewExecutorPlatform.MvvmModel;
        parentModel.ContinuousModeModel = (FocalSystemContinuousModeModel)
            ContinuousModeViewModel.ViewExecutorPlatform.MvvmModel;
        parentModel.SwitchedModeModel = (FocalSystemSwitchedModeModel)
            SwitchedModeViewModel.ViewExecutorPlatform.MvvmModel;
        parentModel.WaveformModeModel = (FocalSystemWaveformModeModel)
            WaveformModeViewModel.ViewExecutorPlatform.MvvmModel;
        parentModel.AnalogModeModel = (FocalSystemAnalogModeModel)
            AnalogModeViewModel.ViewExecutorPlatform.MvvmModel;

        base.PostConstructor();
    }

    /// <summary>
    /// The branch reads IsLensConfigured right after the executor check. While it is false, no
    /// boundaries are set, no child is registered and no device values are read.
    /// </summary>
    public override void PostRegistration()
    {
        ViewExecutorModule.CheckLensConfigured();

        if (IsLensConfigured)
        {
            // Boundaries are set before child registration, so the children already hold the
            // device limits when they register.
            SetBoundaries();
            ContinuousModeViewModel.PostRegistration();
            SwitchedModeViewModel.PostRegistration();
            AnalogModeViewModel.PostRegistration();
            WaveformModeViewModel.PostRegistration();

            ViewExecutorModule.GetValuesFromDevice();
        }
    }

    /// <summary>
    /// Minimum and maximum are read once, and the same pair goes to all four children. For example,
    /// if the device returns -2 and 3, every child is given -2 to 3.
    /// </summary>
    private void SetBoundaries()
    {
        float minimumFocalPower = ViewExecutorModule.GetFocalPowerMinimum();
        float maximumFocalPower = ViewExecutorModule.GetFocalPowerMaximum();

        ContinuousModeViewModel.SetFocalPowerBoundaries(minimumFocalPower, maximumFocalPower);
        SwitchedModeViewModel.SetFocalPowerBoundaries(minimumFocalPower, maximumFocalPower);
        AnalogModeViewModel.SetFocalPowerBoundaries(minimumFocalPower, maximumFocalPower);
        WaveformModeViewModel.SetFocalPowerBoundaries(minimumFocalPower, maximumFocalPower);
    }

    /// <summary>
    /// Reopening repeats the full registration path, including the lens check and the device read.
    /// </summary>
    public override void PostReopenWidget()
    {
        PostRegistration();
    }

    /// <summary>
    /// A null model leaves every property untouched.
    /// </summary>
    public override void OnViewExecutorChange(FocalSystemModel model)
    {
        if (model is null)
        {
            return;
        }

        OperationModes = model.OperationModes;
        SelectedOperationMode = model.SelectedOperationMode;
        if (IsRealTimeInputEnabled != model.IsRealTime)
        {
            IsRealTimeInputEnabled = model.IsRealTime;
        }
        // The start button is shown and enabled only while real-time input is off; it follows the
        // model on every update, also when the model echoes a real-time value the user already set.
        IsStartButtonVisibleAndEnabled = !model.IsRealTime;
        // As with real-time input, this flag and the lens flag are assigned only when they differ,
        // so an identical update raises no change for them.
        if (IsRealTimeInputAllowed != model.IsRealTimeInputAllowed)
        {
            IsRealTimeInputAllowed = model.IsRealTimeInputAllowed;
        }
        if (IsLensConfigured != model.IsLensConfigured)
        {
            IsLensConfigured = model.IsLensConfigured;
        }
    }
}
