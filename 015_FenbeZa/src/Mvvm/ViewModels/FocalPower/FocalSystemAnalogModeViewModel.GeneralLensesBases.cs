/*
 * Drives an analog focal-power grid and plot. Grid editing, paging and capture of the current
 * point become commands that are passed to the view executor. The executor pushes a model back
 * through OnViewExecutorChange, which copies chart, paging, progress and transition state into the
 * base view model, and only where the values differ. Device values are requested once after
 * registration. Focal power limits are kept here for binding and are also passed on to the
 * executor.
 */
using System.Windows.Input;
using FenbeZa.Mvvm.Models.FocalPower;
using FenbeZa.Mvvm.ViewExecutors.FocalPower;
using GeneralLensesModule.Dtos;
using GeneralLensesModule.Mvvm.ViewModels;
using LorsaLix;
using LorsaLix.Module;
using Prism.Commands;

namespace FenbeZa.Mvvm.ViewModels.FocalPower;

public class FocalSystemAnalogModeViewModel : AbstractFocalSystemGridPlotViewModel<
	IFocalSystemAnalogModeViewExecutor,
    FocalSystemAnalogModeModel,
	FocalSystemAnalogModeViewModel,
    FocalAnalogDataRow>
{
    private bool _isAnalogTransition;
    private float _focalPowerMaximum;
    private float _focalPowerMinimum;

    public ICommand AddCurrentRowToGridCommand { get; set; }

    /// <summary>
    /// Passes 10 to the base constructor; until SetFocalPowerBoundaries is called, the bound range
    /// is 0 to 1.
    /// </summary>
    public FocalSystemAnalogModeViewModel():base(10)
    {
        _focalPowerMaximum = 1;
        AddRowToGridCommand = new DelegateCommand(AddRowToGrid);
        DeleteRowsCommand = new DelegateCommand<object>(DeleteRows);
        InsertRowCommand = new DelegateCommand<object>(InsertRow);
        NextPageCommand = new DelegateCommand(() => ViewExecutorModule.StepPointsNextPage());
        PreviousPageCommand = new DelegateCommand(() => ViewExecutorModule.StepPointsPreviousPage());
        DataGridFocusLostCommand = new DelegateCommand<FocalAnalogDataRow>(UpdatePlotValues);
        AddCurrentRowToGridCommand = new DelegateCommand(() => ViewExecutorModule.AddCurrentAnalogPoint());
    }

    public bool IsAnalogTransition
    {
        get => _isAnalogTransition;
        set
        {
            // Because of this guard, the executor hears only real changes. When
            // OnViewExecutorChange copies the model's flag in, this setter still calls
            // IsAnalogTransitionChanged back on the executor.
            if (_isAnalogTransition != value)
            {
                SetProperty(ref _isAnalogTransition, value);
                ViewExecutorModule.IsAnalogTransitionChanged(value);
            }
        }
    }

    public float FocalPowerMaximum
    {
        get => _focalPowerMaximum;
        set => SetProperty(ref _focalPowerMaximum, value);
    }

    public float FocalPowerMinimum
    {
        get => _focalPowerMinimum;
        set => SetProperty(ref _focalPowerMinimum, value);
    }

    public override void PostRegistration()
    {
        ViewExecutorModule.GetValuesFromDevice();
    }

    /// <summary>
    /// Updates the bound limits first and then passes the same pair to the executor.
    /// </summary>
    public void SetFocalPowerBoundaries(float minimum, float maximum)
    {
        FocalPowerMinimum = minimum;
        FocalPowerMaximum = maximum;
        ViewExecutorModule.SetFocalPowerBoundaries(minimum, maximum);
    }

    public override void OnViewExecutorChange(FocalSystemAnalogModeModel model)
    {
        if (model == null)
        {
            return;
        }

        // The chart is compared with ObservableCollectionEquals before it is replaced, while
        // StepPoints below is compared by reference with !=.
        if (!ObservableCollectionEquals(StepPointsChart, model.StepPointsChart))
        {
            StepPointsChart = model.StepPointsChart;
        }

        if (PointsDataPageOffset != model.StepPointsPageOffset)
        {
            PointsDataPageOffset = model.StepPointsPageOffset;
        }

        if (PointsDataRowsPerPage != model.StepPointsRowsPerPage)
        {
            PointsDataRowsPerPage = model.StepPointsRowsPerPage;
        }

        if (PointsDataNumberOfRows != model.StepPointsNumberOfRows)
        {
            PointsDataNumberOfRows = model.StepPointsNumberOfRows;
        }

        if (StepPoints != model.RenderedStepPoints)
        {
            StepPoints = model.RenderedStepPoints;
        }

        // Progress is compared with a tolerance helper rather than exact equality.
        if (!LorsaLixConstants.DoubleEquals(ProgressValue, model.ProgressValue))
        {
            ProgressValue = model.ProgressValue;
        }

        if (SettingPointsInProgress != model.SettingPointsInProgress)
        {
            SettingPointsInProgress = model.SettingPointsInProgress;
        }

        if (IsAnalogTransition != model.IsAnalogTransition)
        {
            IsAnalogTransition = model.IsAnalogTransition;
        }
    }
    
    public void SetToDevice()
    {
        ViewExecutorModule.SetToDevice();
    }
}
