/*
 * Drives the waveform mode of a device controller and keeps its widget model in step with it.
 * PostConstructor builds the model with the waveform and trigger choices, and every other member
 * reads or replaces that model, so it has to run first. Device work looks up the controller by the
 * widget's electronic id on each call and runs blocking controller calls on the thread pool. Each
 * "InState" method only edits the model, while its "InDeviceAsync" partner writes to the device
 * only when real-time input is on and the value is valid. Step-point grid edits reindex the rows
 * from zero and rebuild the plot, and each change is published through PropagateModelChange.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using FenbeZa.Holders;
using FenbeZa.Mvvm.Models.FocalPower;
using FenbeZa.Redux.Actions.FocalPower;
using FenbeZa.Resources;
using FenbeZa.Services;
using ZalvaNex;
using ZalvaNex.Device;
using GeneralLensesModule.Dtos;
using GeneralLensesModule.Mvvm.ViewExecutors;
using GeneralModuleUi.Redux;
using LiveCharts;
using LiveCharts.Defaults;
using LorsaLix.Dtos;
using Unity;

namespace FenbeZa.Mvvm.ViewExecutors.FocalPower;

public class FocalSystemWaveformModeViewExecutor
    : AbstractFocalSystemGridPlotViewExecutor<FocalSystemWaveformModeModel, FocalWaveformDataRow>,
        IFocalSystemWaveformModeViewExecutor
{
    /// <summary>
    /// Injected by the container, so it stays null until injection has run; every device access
    /// goes through it.
    /// </summary>
    [Dependency] public ITalvedexDriverDeviceControllerHolder ControllerHolder { private get; set; } = null!;

    [Dependency]
    public ITalvedexDriverModeEnumToStringConverterService ConverterService { private get; set; } = null!;

    [Dependency] public IConfigurationTranslatorService ConfigurationTranslatorService { private get; set; } = null!;
    [Dependency] public ITalvedexImportExportManager TalvedexImportExportManager { private get; set; } = null!;

    /// <summary>
    /// Menu actions are ignored unless this mode is selected: id 0 reads from the device, 1
    /// imports, 2 exports, and any other id does nothing.
    /// </summary>
    public override void ExecuteMenuItem(int actionItemId)
    {
        if (!Model.IsModeSelected)
            return;

        switch (actionItemId)
        {
            case 0:
                GetValuesFromDevice();
                break;
            case 1:
                ImportValuesFromFile();
                break;
            case 2:
                ExportValuesToFile();
                break;
            default:
                return;
        }
    }

    private void ImportValuesFromFile()
    {
        // A null result counts as a failed import; otherwise the whole step-point collection is
        // replaced and the plot rebuilt.
        var newPointsList = TalvedexImportExportManager.ImportStepPoints();

        if (newPointsList != null)
        {
            Model.StepPoints = new ObservableCollection<FocalWaveformDataRow>(newPointsList);
            UpdatePlot();
            ShowNotification(Localization.ImportSuccess, ENotificationType.Ok, notificationDuration: 5000);
        }
        else
            ShowNotification(Localization.ImportFailed, ENotificationType.Error, notificationDuration: 5000);
    }

    private void ExportValuesToFile()
    {
        var pointsList = Model.StepPoints.ToImmutableList();
        if (pointsList == null)
        {
            ShowNotification(Localization.ExportFailed, ENotificationType.Error, notificationDuration: 5000);
            return;
        }

        // The boolean returned by the manager alone decides which notification is shown.
        var success = TalvedexImportExportManager.ExportStepPoints(pointsList);

        if (success)
            ShowNotification(Localization.ExportSuccess, ENotificationType.Ok, notificationDuration: 5000);
        else
            ShowNotification(Localization.ExportFailed, ENotificationType.Error, notificationDuration: 5000);
    }

    /// <summary>
    /// Reads the raw configuration on the thread pool, translates it, then clamps and copies the
    /// waveform settings into the model.
    /// </summary>
    public override async Task GetValuesFromDevice()
    {
        var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
        var configurationValues = await Task.Run(() => controller.ReadConfiguration());

        var translatedConfiguration = ConfigurationTranslatorService.TranslateConfiguration(
            configurationValues
        );

        // The period is scaled by 1000, floored at 50 and truncated to int: 0.02 gives 20, which
        // becomes 50, while 0.2567 gives 256.7, which becomes 256.
        Model.Period = (int)(translatedConfiguration.WaveformConfiguration.Period * 1000 < 50
            ? 50
            : translatedConfiguration.WaveformConfiguration.Period * 1000);
        // Staircase steps are floored at 3, so a device value of 1 becomes 3.
        Model.Staircase = (int)(translatedConfiguration.WaveformConfiguration.StaircaseSteps < 3
            ? 3
            : translatedConfiguration.WaveformConfiguration.StaircaseSteps);

        // The device's driver mode is split into the waveform and trigger strings the model uses
        // for its selections.
        var translatedMode = ConverterService.ConvertModeToWaveformTriggerPair(
            translatedConfiguration.BasicConfiguration.DriverMode
        );
        Model.SelectedWaveform = translatedMode.WaveformType;
        Model.SelectedTrigger = translatedMode.TriggerType;
        // The model is published once with the settings and again after the step points and plot
        // are rebuilt.
        PropagateModelChange(Model);

        // Device step points are reindexed from 0 in device order, with time scaled by 1000; a
        // null list yields an empty grid.
        Model.StepPoints = new ObservableCollection<FocalWaveformDataRow>(
            translatedConfiguration.StepConfiguration.StepPoints
                ?.Select(
                    (point, index) =>
                        new FocalWaveformDataRow(index, point.FocalPower, point.Time * 1000)
                ) ?? []
        );
        UpdatePlotPoints();
        UpdateRenderedPlotPoints();
        PropagateModelChange(Model);
    }

    public override void PostConstructor()
    {
        // Six waveform names are offered, with square wave selected by default; the two trigger
        // modes default to once per trigger.
        var waveformsModes = ImmutableList.Create(
            Localization.StepPoints,
            Localization.SquareWave,
            Localization.TriangleWave,
            Localization.SawtoothWave,
            Localization.SineWave,
            Localization.StaircaseWave
        );

        var selectedWaveform = Localization.SquareWave;
        var triggerModes = ImmutableList.Create(
            Localization.OncePerTrigger,
            Localization.Continuous
        );
        Model = new FocalSystemWaveformModeModel(
            waveformsModes,
            selectedWaveform,
            triggerModes,
            Localization.OncePerTrigger
        );
    }

    /// <summary>
    /// Both limit readers block on the controller inside Task.Run; SetPointsToDevice uses them to
    /// validate points before upload.
    /// </summary>
    public async Task<float> GetFocalPowerMinimum()
    {
        var controller = ControllerHolder.GetController(WidgetId.ElectronicId);

        return await Task.Run(() => controller.ReadMinimumFocalPower());
    }

    public async Task<float> GetFocalPowerMaximum()
    {
        var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
        return await Task.Run(() => controller.ReadMaximumFocalPower());
    }

    /// <summary>
    /// When applicable, writes the new minimum together with the stored maximum (range takes max
    /// first, then min), then rewrites the waveform parameters from the model. The two writes are
    /// awaited in turn. The model's RangeMin is left unchanged; ChangeRangeMinInState does that.
    /// </summary>
    public async Task ChangeRangeMinInDeviceAsync(
        float rangeMinValue,
        bool isRealTime,
        bool isValid
    )
    {
        if (!isRealTime || !isValid)
            return;

        var controller = ControllerHolder.GetController(WidgetId.ElectronicId);

        await Task.Factory.StartNew(
            () => controller.WriteWaveformRange(Model.RangeMax, rangeMinValue),
            TaskCreationOptions.AttachedToParent
        );
        await Task.Factory.StartNew(
            () =>
                controller.WriteWaveformParameters(
                    ConverterService.ConvertTriggerPairToMode(
                        new WaveformTriggerPair(
                            Model.SelectedWaveform,
                            Model.SelectedTrigger
                        )
                    ),
                    Model.Period,
                    Model.Staircase
                ),
            TaskCreationOptions.AttachedToParent
        );
    }

    /// <summary>
    /// Updates the model only; nothing is sent to the device.
    /// </summary>
    public void ChangeRangeMinInState(float rangeMinValue)
    {
        Model.RangeMin = rangeMinValue;
        PropagateModelChange(Model);
    }

    /// <summary>
    /// Mirror of the minimum path: the new maximum is written with the stored minimum, followed by
    /// the current waveform parameters.
    /// </summary>
    public async Task ChangeRangeMaxInDeviceAsync(
        float rangeMaxValue,
        bool isRealTime,
        bool isValid
    )
    {
        if (!isRealTime || !isValid)
            return;

        var controller = ControllerHolder.GetController(WidgetId.ElectronicId);

        await Task.Factory.StartNew(
            () => controller.WriteWaveformRange(rangeMaxValue, Model.RangeMin),
            TaskCreationOptions.AttachedToParent
        );
        await Task.Factory.StartNew(
            () =>
                controller.WriteWaveformParameters(
                    ConverterService.ConvertTriggerPairToMode(
                        new WaveformTriggerPair(
                            Model.SelectedWaveform,
                            Model.SelectedTrigger
                        )
                    ),
                    Model.Period,
                    Model.Staircase
                ),
            TaskCreationOptions.AttachedToParent
        );
    }

    public void ChangeRangeMaxInState(float rangeMaxValue)
    {
        Model.RangeMax = rangeMaxValue;
        PropagateModelChange(Model);
    }

    /// <summary>
    /// Only the parameters are rewritten, with the new period and the model's staircase; the range
    /// is not resent.
    /// </summary>
    public async Task ChangePeriodInDeviceAsync(int periodValue, bool isRealTime, bool isValid)
    {
        if (!isRealTime || !isValid)
            return;

        var controller = ControllerHolder.GetController(WidgetId.ElectronicId);

        await Task.Factory.StartNew(
            () =>
                controller.WriteWaveformParameters(
                    ConverterService.ConvertTriggerPairToMode(
                        new WaveformTriggerPair(
                            Model.SelectedWaveform,
                            Model.SelectedTrigger
                        )
                    ),
                    periodValue,
                    Model.Staircase
                ),
            TaskCreationOptions.AttachedToParent
        );
    }

    public void ChangePeriodInState(int periodValue)
    {
        Model.Period = periodValue;
        PropagateModelChange(Model);
    }

    public void ChangeStaircaseInState(int value)
    {
        Model.Staircase = value;
        PropagateModelChange(Model);
    }

    /// <summary>
    /// Writes the parameters with the new staircase and the model's period and mode; the model is
    /// updated separately by ChangeStaircaseInState.
    /// </summary>
    public async Task ChangeStaircaseInDeviceAsync(int value, bool isRealTime, bool isValid)
    {
        if (!isRealTime || !isValid)
            return;

        var controller = ControllerHolder.GetController(WidgetId.ElectronicId);

        await Task.Factory.StartNew(
            () =>
                controller.WriteWaveformParameters(
                    ConverterService.ConvertTriggerPairToMode(
                        new WaveformTriggerPair(
                            Model.SelectedWaveform,
                            Model.SelectedTrigger
                        )
                    ),
                    Model.Period,
                    value
                ),
            TaskCreationOptions.AttachedToParent
        );
    }

    /// <summary>
    /// IsRunning is set before the check, and if a point upload is already running the call returns
    /// without any device write.
    /// </summary>
    public async Task SetToDevice(
        float rangeMax,
        float rangeMin,
        string selectedWaveform,
        string selectedTrigger,
        int period,
        int staircase
    )
    {
        Model.IsRunning = true;
        if (Model.SettingPointsInProgress)
            return;

        var controller = ControllerHolder.GetController(WidgetId.ElectronicId);

        // The range is written before the parameters. If either write throws, the exception leaves
        // before any model field is updated.
        var mode = ConverterService.ConvertTriggerPairToMode(
            new WaveformTriggerPair(selectedWaveform, selectedTrigger)
        );
        await Task.Run(() => controller.WriteWaveformRange(rangeMax, rangeMin));
        await Task.Run(() => controller.WriteWaveformParameters(mode, period, staircase));

        Model.Period = period;
        Model.Staircase = staircase;
        Model.RangeMax = rangeMax;
        Model.RangeMin = rangeMin;
        Model.SelectedTrigger = selectedTrigger;
        Model.SelectedWaveform = selectedWaveform;
        PropagateModelChange(Model);

        // Only the two point-based modes upload the step-point table after the parameters are
        // written.
        if (mode is ETalvedexDriverMode.ProgrammableSteps or ETalvedexDriverMode.SquareWavePoints)
        {
            await SetPointsToDevice(period, staircase, controller, mode);
        }
    }

    /// <summary>
    /// Every point is checked against the device limits before anything is sent. With limits -2 to
    /// 10, a point of 12 at index 3 reports index 3 and the bounds, and the upload is abandoned.
    /// </summary>
    private async Task SetPointsToDevice(
        int period,
        int staircase,
        ITalvedexDriverDeviceController controller,
        ETalvedexDriverMode mode
    )
    {
        var focalPowerMinimum = await GetFocalPowerMinimum();
        var focalPowerMaximum = await GetFocalPowerMaximum();
        foreach (var point in Model.StepPoints)
            if (point.FocalPower < focalPowerMinimum || point.FocalPower > focalPowerMaximum)
            {
                ShowNotification(
                    $"{Localization.FocalPowerRangeNotification} ({point.Index}, {focalPowerMinimum} - {focalPowerMaximum})",
                    ENotificationType.Error,
                    notificationDuration: 5000
                );
                return;
            }

        // Setting the flag before the upload makes SetToDevice reject overlapping runs until the
        // finally block clears it.
        Model.SettingPointsInProgress = true;
        Model.ProgressValue = 0;
        PropagateModelChange(Model);
        await Task.Run(() =>
        {
            try
            {
                // The step count is sent first, then each step. With 4 points the progress grows
                // by 25 per step and reaches 100. The parameters are written last so the mode
                // applies to the complete table. These model updates and publishes run on a pool
                // thread.
                controller.SetProgrammableStepCount(Model.StepPoints.Count);
                foreach (var point in Model.StepPoints)
                {
                    controller.SetProgrammableStep(point.Index, point.FocalPower, (float)point.Time);
                    Model.ProgressValue = Model.ProgressValue + 100.0 / Model.StepPoints.Count;
                    PropagateModelChange(Model);
                }

                controller.WriteWaveformParameters(mode, period, staircase);
            }
            finally
            {
                // The flag is cleared whether or not the upload completes.
                Model.SettingPointsInProgress = false;
                PropagateModelChange(Model);
            }
        });
    }

    /// <summary>
    /// Point-based modes turn real-time input off and forbid it, because those modes need an
    /// explicit upload. Other modes allow it again without switching it on. The device is not
    /// written here.
    /// </summary>
    public void ChangeWaveformTypeInState(string value)
    {
        Model.SelectedWaveform = value;
        PropagateModelChange(Model);

        var mode = ConverterService.ConvertTriggerPairToMode(
            new WaveformTriggerPair(value, Model.SelectedTrigger)
        );
        // Only the model's trigger is combined with the new waveform to choose which actions to
        // dispatch.
        if (mode is ETalvedexDriverMode.ProgrammableSteps or ETalvedexDriverMode.SquareWavePoints)
            Dispatch(
                new FocalSystemRealTimeInputChangedAction(WidgetId, false),
                new FocalSystemRealTimeInputAllowedChangedAction(WidgetId, false)
            );
        else
            Dispatch(new FocalSystemRealTimeInputAllowedChangedAction(WidgetId, true));
    }

    public void ChangeTriggerInState(string value)
    {
        Model.SelectedTrigger = value;
        PropagateModelChange(Model);
    }

    /// <summary>
    /// The grid holds at most 20 rows. The device's current focal power is read synchronously, and
    /// the new row takes the next index (0 when empty) with zero time.
    /// </summary>
    public void AddCurrentRowToGrid()
    {
        if (Model.StepPoints.Count == 20)
            return;
        var controller = ControllerHolder.GetController(WidgetId.ElectronicId);

        var currentFocalPower = controller.ReadActualFocalPower();

        Model.StepPoints.Add(
            Model.StepPoints.Count != 0
                ? new FocalWaveformDataRow(Model.StepPoints.Last().Index + 1, currentFocalPower, 0)
                : new FocalWaveformDataRow(0, currentFocalPower, 0)
        );
        UpdatePlot();
    }

    /// <summary>
    /// Writes parameters built from the new waveform and the model's trigger, period and staircase;
    /// the model's selection is not changed here.
    /// </summary>
    public async Task ChangeWaveformTypeInDeviceAsync(
        string selectedWaveform,
        bool isRealTime,
        bool isValid
    )
    {
        if (isRealTime && isValid)
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var mode = ConverterService.ConvertTriggerPairToMode(
                new WaveformTriggerPair(selectedWaveform, Model.SelectedTrigger)
            );

            await Task.Run(() =>
                controller.WriteWaveformParameters(mode, Model.Period, Model.Staircase)
            );
        }
    }

    /// <summary>
    /// Starting uploads the whole current model through SetToDevice. Stopping sets continuous mode
    /// with focal power 0. Either way, IsRunning ends up equal to the argument.
    /// </summary>
    public async Task ToggleRunning(bool isRunning)
    {
        if (isRunning)
        {
            await SetToDevice(
                Model.RangeMax,
                Model.RangeMin,
                Model.SelectedWaveform,
                Model.SelectedTrigger,
                Model.Period,
                Model.Staircase
            );
        }
        else
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            controller.WriteFocalPowerContinuousMode(0f);
        }

        Model.IsRunning = isRunning;
        PropagateModelChange(Model);
    }

    /// <summary>
    /// With no selection, a row is appended. Otherwise a zero row goes right after the first row
    /// equal to the selection, and then all rows are reindexed: indices 0,1,2 with 1 selected
    /// become 0,1,1,2 and then 0,1,2,3. If no row matches, IndexOf gives -1 and the row is inserted
    /// at the start.
    /// </summary>
    public override void InsertRow(FocalWaveformDataRow selectedRow)
    {
        if (Model.StepPoints.Count == 20)
            return;
        if (selectedRow == null)
            Model.StepPoints.Add(
                Model.StepPoints.Count != 0
                    ? new FocalWaveformDataRow(Model.StepPoints.Last().Index + 1, 0.0f, 0)
                    : new FocalWaveformDataRow(0, 0.0f, 0)
            );
        else
        {
            Model.StepPoints.Insert(
                Model.StepPoints.IndexOf(Model.StepPoints.FirstOrDefault(row => row.Equals(selectedRow))) + 1,
                new FocalWaveformDataRow(selectedRow.Index, 0.0f, 0)
            );
            Model.StepPoints = new ObservableCollection<FocalWaveformDataRow>(
                Model.StepPoints.Select(
                    (point, index) => new FocalWaveformDataRow(index, point.FocalPower, point.Time)
                )
            );
        }

        UpdatePlot();
    }

    /// <summary>
    /// Keeps the rows that equal no row in the delete list, then reindexes from 0: deleting index 1
    /// from 0,1,2 leaves 0,1.
    /// </summary>
    public override void DeleteRows(List<FocalWaveformDataRow> deleteRowsList)
    {
        var tempList = Model.StepPoints.Where(p => deleteRowsList.All(p2 => !p2.Equals(p)));
        Model.StepPoints = new ObservableCollection<FocalWaveformDataRow>(
            tempList.Select(
                (point, index) => new FocalWaveformDataRow(index, point.FocalPower, point.Time)
            )
        );
        UpdatePlot();
    }

    /// <summary>
    /// Each row is replaced by the edited row with the same Index, if there is one. Edited rows
    /// with no matching index are dropped, and two edited rows sharing an index make
    /// SingleOrDefault throw.
    /// </summary>
    public override void UpdateStepPoints(
        ObservableCollection<FocalWaveformDataRow> newRenderedStepPoints
    )
    {
        Model.StepPoints = new ObservableCollection<FocalWaveformDataRow>(
            Model.StepPoints.Select(point =>
                newRenderedStepPoints!.SingleOrDefault(p => p.Index == point.Index) ?? point
            )
        );
        UpdatePlot();
    }

    /// <summary>
    /// Each point is plotted at the start time of its step, and its duration then advances the
    /// running time. The lambda changes that captured total, so ToList has to enumerate the rows in
    /// order.
    /// </summary>
    protected override void UpdatePlotPoints()
    {
        double time = 0;

        Model.StepPointsChart =
        [
            .. Model
                .StepPoints.Select(focalWaveformDto =>
                {
                    var defaultValue = new ObservablePoint(time, focalWaveformDto.FocalPower);
                    time += focalWaveformDto.Time;
                    return defaultValue;
                })
                .ToList(),
        ];

        // A closing point at the total time repeats the last power, so the final step is drawn as
        // a flat segment. Rows (5, 100) and (8, 200) give (0, 5), (100, 8) and (300, 8); an empty
        // grid gives an empty chart.
        var lastStepPoint = Model.StepPoints.LastOrDefault();
        if (lastStepPoint != null)
            Model.StepPointsChart.Add(new ObservablePoint(time, lastStepPoint.FocalPower));
    }
}
