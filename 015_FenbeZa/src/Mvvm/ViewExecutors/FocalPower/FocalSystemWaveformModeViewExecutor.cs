/*
 * Drives the focal-power waveform panel by keeping a FocalSystemWaveformModeModel in step with the
 * device controller, which every device call fetches again from ControllerHolder by
 * WidgetId.ElectronicId. Range, period, staircase and waveform type each have an InState method,
 * which only writes the model and calls PropagateModelChange, and an InDeviceAsync method, which
 * writes to the device only when real-time input is on and the value is valid. The InDeviceAsync
 * methods take the other waveform parameters from the model and never update it, so the InState
 * call is what records a change. SetToDevice, reached directly or through ToggleRunning, pushes
 * the whole setup and uploads the step-point table for the two point modes. Step-point edits
 * replace StepPoints with a new collection and redraw through UpdatePlot.
 */
using FenbeZa.Dto;
using FenbeZa.Holders;
using FenbeZa.Mvvm.Models.FocalPower;
using FenbeZa.Redux.Actions.FocalPower;
using FenbeZa.Resources;
using FenbeZa.Services;
using FenbeZa.Utils;
using ZalvaNex.Device;
using LorsaLix.Dtos;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Unity;
using Waveform = FenbeZa.Services.WaveformTriggerPair;

namespace FenbeZa.Mvvm.ViewExecutors.FocalPower
{
    public class FocalSystemWaveformModeViewExecutor : AbstractFocalSystemGridPlotViewExecutor<FocalSystemWaveformModeModel, FocalWaveformDataRow>, IFocalSystemWaveformModeViewExecutor
    {
        [Dependency]
        public ITalvedexDriverDeviceControllerHolder ControllerHolder { private get; set; }

        [Dependency]
        public ITalvedexDriverModeEnumToStringConverterService ConverterService { private get; set; }

        [Dependency]
        public IConfigurationTranslatorService ConfigurationTranslatorService { private get; set; }

        [Dependency]
        public IImportExportManager ImportExportManager { private get; set; }

        public override void ExecuteMenuItem(int actionItemId)
        {
            // Every menu action is ignored until a mode is selected; ids 0, 1 and 2 read from the
            // device, import and export, and any other id does nothing.
            if (!Model.IsModeSelected) { return; }

            switch (actionItemId)
            {
                case 1:
                    ImportValuesFromFile();
                    break;
                case 2:
                    ExportValuesToFile();
                    break;
                case 0:
                    GetValuesFromDevice();
                    break;
            }
        }

        private void ImportValuesFromFile()
        {
            ImmutableList<FocalWaveformDataRow> result = ImportExportManager.ImportStepPoints();
            // A null result from the manager is treated as a failed import, and the current step
            // points stay as they were.
            if (result is null)
            {
                ShowNotification(Localization.ImportFailed, ENotificationType.ERROR);
                return;
            }

            // The imported rows are taken as they are, without renumbering their Index values.
            Model.StepPoints = new ObservableCollection<FocalWaveformDataRow>(result);
            UpdatePlot();
            ShowNotification(Localization.ImportSuccess, ENotificationType.INFORMATION);
        }

        private void ExportValuesToFile()
        {
            ImmutableList<FocalWaveformDataRow> stepPoints = Model.StepPoints.ToImmutableList();

            if (stepPoints is null)
            {
                ShowNotification(Localization.ExportFailed, ENotificationType.ERROR);
                return;
            }

            if (ImportExportManager.ExportStepPoints(stepPoints))
            {
                ShowNotification(Localization.ExportSuccess, ENotificationType.INFORMATION);
            }
            else
            {
                ShowNotification(Localization.ExportFailed, ENotificationType.ERROR);
            }
        }

        public override async Task GetValuesFromDevice()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            
            // The configuration is read on a thread-pool thread, so the caller's thread is not
            // held while the device answers.
            var allConfigurationFromDevice = await Task.Run(() => controller.ReadConfiguration());
            var configuration = ConfigurationTranslatorService.TranslateConfiguration(allConfigurationFromDevice);

            // The device period is multiplied by 1000 and raised to at least 50; for example 0.02
            // gives 20 and so 50, while 0.25 gives 250.
            Model.Period = configuration.WaveformConfiguration.Period * 1000 < 50 ? 50 : (int)(configuration.WaveformConfiguration.Period * 1000);
            // Staircase steps below 3 are raised to 3, so a device value of 0 shows as 3.
            Model.Staircase = configuration.WaveformConfiguration.StaircaseSteps < 3 ? 3 : configuration.WaveformConfiguration.StaircaseSteps;

            var mode = ConverterService.ConvertModeToWaveformTriggerPair(configuration.BasicConfiguration.DriverMode);
            Model.SelectedWaveform = mode.WaveformType;
            Model.SelectedTrigger = mode.TriggerType;

            // The scalar settings are pushed out first, and the step points follow with a second
            // propagation once they are rebuilt.
            PropagateModelChange(Model);

            // Device points are renumbered from 0 by their position and their Time is multiplied
            // by 1000; a null point list gives an empty table.
            Model.StepPoints = new ObservableCollection<FocalWaveformDataRow>(configuration.StepConfiguration.StepPoints?.Select(
                (point, index) => new FocalWaveformDataRow(index, point.FocalPower, point.Time * 1000)) ?? new FocalWaveformDataRow[0]);
            UpdatePlotPoints();
            UpdateRenderedPlotPoints();

            PropagateModelChange(Model);
        }

        public override void PostConstructor()
        {
            // The model starts with six waveform names and two trigger names, with square wave and
            // once-per-trigger selected.
            Model = new FocalSystemWaveformModeModel(
                ImmutableList.Create(Localization.StepPoints, Localization.SquareWave, Localization.TriangleWave, Localization.SawtoothWave, Localization.SineWave, Localization.StaircaseWave),
                Localization.SquareWave,
                ImmutableList.Create(Localization.OncePerTrigger, Localization.Continuous),
                Localization.OncePerTrigger
            );
        }

        public async Task<float> GetFocalPowerMinimum()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            // The limit is read on a thread-pool thread; SetPointsToDevice uses this and the
            // maximum to check every row before an upload.
            return await Task.Run(() => controller.ReadMinimumFocalPower());
        }

        public async Task<float> GetFocalPowerMaximum()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            return await Task.Run(() => controller.ReadMaximumFocalPower());
        }

        public async Task ChangeRangeMinInDeviceAsync(float rangeMinValue, bool isRealTime, bool isValid)
        {
            if (!isRealTime || !isValid) { return; }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            // WriteWaveformRange takes the maximum first and the minimum second, so the new
            // minimum is paired with the maximum already in the model.
            await Task.Factory.StartNew(() => controller.WriteWaveformRange(Model.RangeMax, rangeMinValue), TaskCreationOptions.AttachedToParent);
            // The waveform parameters are written again after the range, using the mode, period
            // and staircase held in the model.
            await Task.Factory.StartNew(() => controller.WriteWaveformParameters(ConverterService.ConvertTriggerPairToMode(new Waveform
                                              (Model.SelectedWaveform, Model.SelectedTrigger)), Model.Period, Model.Staircase), TaskCreationOptions.AttachedToParent);
        }

        public void ChangeRangeMinInState(float rangeMinValue)
        {
            Model.RangeMin = rangeMinValue;
            PropagateModelChange(Model);
        }

        public async Task ChangeRangeMaxInDeviceAsync(float rangeMaxValue, bool isRealTime, bool isValid)
        {
            if (!isRealTime || !isValid) { return; }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            // Here the new maximum is paired with the minimum held in the model.
            await Task.Factory.StartNew(() => controller.WriteWaveformRange(rangeMaxValue, Model.RangeMin),
                TaskCreationOptions.AttachedToParent);
            await Task.Factory.StartNew(() => controller.WriteWaveformParameters(ConverterService.ConvertTriggerPairToMode(new Waveform
                    (Model.SelectedWaveform, Model.SelectedTrigger)), Model.Period, Model.Staircase), TaskCreationOptions.AttachedToParent);
        }

        public void ChangeRangeMaxInState(float rangeMaxValue)
        {
            Model.RangeMax = rangeMaxValue;
            PropagateModelChange(Model);
        }

        public async Task ChangePeriodInDeviceAsync(int periodValue, bool isRealTime, bool isValid)
        {
            if (!isRealTime || !isValid) { return; }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            // Only the period comes from the argument; the mode and staircase come from the model.
            await Task.Factory.StartNew(() => controller.WriteWaveformParameters(ConverterService.ConvertTriggerPairToMode(new Waveform
                                    (Model.SelectedWaveform, Model.SelectedTrigger)), periodValue, Model.Staircase), TaskCreationOptions.AttachedToParent);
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

        public async Task ChangeStaircaseInDeviceAsync(int value, bool isRealTime, bool isValid)
        {
            if (!isRealTime || !isValid) { return; }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            await Task.Factory.StartNew(() => controller.WriteWaveformParameters(ConverterService.ConvertTriggerPairToMode(new Waveform(Model.SelectedWaveform,
                                        Model.SelectedTrigger)), Model.Period, value), TaskCreationOptions.AttachedToParent);
        }

        public async Task SetToDevice(float rangeMax, float rangeMin, string selectedWaveform, string selectedTrigger, int period, int staircase)
        {
            // IsRunning is set before the guard, so a call made while points are still uploading
            // returns with IsRunning left true and nothing written.
            Model.IsRunning = true;
            if (Model.SettingPointsInProgress)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var mode = ConverterService.ConvertTriggerPairToMode(new Waveform(selectedWaveform, selectedTrigger));

            // The range is written before the parameters, and the model is updated only after both
            // writes complete.
            await Task.Run(() => controller.WriteWaveformRange(rangeMax, rangeMin));
            await Task.Run(() => controller.WriteWaveformParameters(mode, period, staircase));

            Model.Period = period;
            Model.Staircase = staircase;
            Model.RangeMax = rangeMax;
            Model.RangeMin = rangeMin;
            Model.SelectedTrigger = selectedTrigger;
            Model.SelectedWaveform = selectedWaveform;
            PropagateModelChange(Model);

            // Only the two point modes upload the step-point table; for the other modes the range
            // and parameters written above are the whole setup.
            if (mode == ETalvedexDriverMode.POINT_ONCE_PER_TRIGGER || mode == ETalvedexDriverMode.POINT_CONTINUOUS)
            {
                await SetPointsToDevice(period, staircase, controller, mode);
            }
        }

        private async Task SetPointsToDevice(int period, int staircase, ITalvedexDriverDeviceController controller, ETalvedexDriverMode mode)
        {
            // The device limits are read before anything is uploaded so that the table can be
            // checked as a whole.
            var minimum = await GetFocalPowerMinimum();
            var maximum = await GetFocalPowerMaximum();

            foreach (var point in Model.StepPoints)
            {
                // The first row outside the limits stops the upload and shows its index with the
                // allowed range; by this point SetToDevice has already written the range and
                // parameters.
                if (point.FocalPower < minimum || point.FocalPower > maximum)
                {
                    ShowNotification(Localization.FocalPowerRangeNotification + 
                                     $" ({point.Index}, {minimum} - {maximum})", ENotificationType.ERROR);
                    return;
                }
            }

            // SettingPointsInProgress blocks further SetToDevice calls until the finally block
            // clears it.
            Model.SettingPointsInProgress = true;
            Model.ProgressValue = 0;
            PropagateModelChange(Model);

            await Task.Run(() =>
            {
                try
                {
                // The step count is written before any step, and the parameters are written again
                // after the last step.
                controller.SetProgrammableStepCount(Model.StepPoints.Count);
                foreach (var point in Model.StepPoints)
                {
                    controller.SetProgrammableStep(point.Index, point.FocalPower, point.Time);
                    // Each step adds an equal share of 100; with 4 points the progress goes 25,
                    // 50, 75, 100.
                    Model.ProgressValue += 100d / Model.StepPoints.Count;
                    PropagateModelChange(Model);
                }

                controller.WriteWaveformParameters(mode, period, staircase);
                }
                finally
                {
                    // The flag is cleared even when a device call throws, so a failure cannot
                    // leave SetToDevice blocked for good.
                    Model.SettingPointsInProgress = false;
                    PropagateModelChange(Model);
                }
            });
        }

        public void ChangeWaveformTypeInState(string value)
        {
            Model.SelectedWaveform = value;
            PropagateModelChange(Model);

            var mode = ConverterService.ConvertTriggerPairToMode(
                new Waveform(value, Model.SelectedTrigger));

            // The point modes switch real-time input off and mark it as not allowed; any other
            // mode only marks it as allowed again and leaves the input setting as it is.
            if (mode == ETalvedexDriverMode.POINT_ONCE_PER_TRIGGER || mode == ETalvedexDriverMode.POINT_CONTINUOUS)
            {
                Dispatch(new FocalSystemRealTimeInputChangedAction(WidgetId, false),
                         new FocalSystemRealTimeInputAllowedChangedAction(WidgetId, false));
            }
            else
            {
                Dispatch(new FocalSystemRealTimeInputAllowedChangedAction(WidgetId, true));
            }
        }

        public void ChangeTriggerInState(string value)
        {
            Model.SelectedTrigger = value;
            PropagateModelChange(Model);
        }

        public void AddCurrentRowToGrid()
        {
            // No row is added once the table holds the maximum number of points.
            if (Model.StepPoints.Count == FenbeZaConstants.Limits.MaximumNumberOfWaveformPoints)
            {
                return;
            }

            var talvedexDriverDeviceController = ControllerHolder.GetController(WidgetId.ElectronicId);
            // The device is read synchronously on the caller's thread.
            var currentFocalPower = talvedexDriverDeviceController.ReadActualFocalPower();
            // The new row takes the next Index after the last row, or 0 in an empty table, and
            // starts with a time of 0.
            Model.StepPoints.Add(Model.StepPoints.Count != 0 ? new FocalWaveformDataRow(Model.StepPoints.Last().Index + 1, currentFocalPower, 0)
                                                             : new FocalWaveformDataRow(0, currentFocalPower, 0));

            UpdatePlot();
        }

        public async Task ChangeWaveformTypeInDeviceAsync(string selectedWaveform, bool isRealTime, bool isValid)
        {
            if (isRealTime && isValid)
            {
                var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
                ETalvedexDriverMode mode = ConverterService.ConvertTriggerPairToMode(new Waveform(selectedWaveform, Model.SelectedTrigger));
                // Only the parameters are written; the range on the device is left as it was.
                await Task.Run(() => controller.WriteWaveformParameters(mode, Model.Period, Model.Staircase));
            }
        }

        public async Task ToggleRunning(bool isRunning)
        {
            if (isRunning)
            {
                await SetToDevice(Model.RangeMax, Model.RangeMin, Model.SelectedWaveform, Model.SelectedTrigger,
                                  Model.Period, Model.Staircase);
            }
            else
            {
                // Stopping writes a continuous focal power of 0 and leaves the waveform settings
                // on the device unchanged.
                ControllerHolder.GetController(WidgetId.ElectronicId).WriteFocalPowerContinuousMode(0);
            }

            // The model takes the requested state after the device call, including the true that
            // SetToDevice has already set.
            Model.IsRunning = isRunning;
            PropagateModelChange(Model);
        }

        public override void InsertRow(FocalWaveformDataRow selectedRow)
        {
            if (Model.StepPoints.Count == FenbeZaConstants.Limits.MaximumNumberOfWaveformPoints)
            {
                return;
            }
            // With no selected row, a zero row is added at the end with the next Index.
            if (selectedRow is null)
            {
                Model.StepPoints.Add(Model.StepPoints.Count != 0 ? new FocalWaveformDataRow(Model.StepPoints.Last().Index + 1, 0, 0)
                                                                 : new FocalWaveformDataRow(0, 0, 0));
            }
            else
            {
                // The new row goes just after the first row equal to the selection; if none
                // matches, IndexOf of null gives -1 and the row goes to the front.
                Model.StepPoints.Insert(Model.StepPoints.IndexOf(Model.StepPoints.FirstOrDefault(row => row.Equals(selectedRow))) + 1,
                    new FocalWaveformDataRow(selectedRow.Index, 0, 0));
                // All rows are renumbered by position; for example rows 0,1,2 with row 1 selected
                // become 0,1,2,3, where the new row is 2.
                Model.StepPoints = new ObservableCollection<FocalWaveformDataRow>(Model.StepPoints.Select((point, index) =>
                                                     new FocalWaveformDataRow(index, point.FocalPower, point.Time)));
            }

            UpdatePlot();
        }

        public override void DeleteRows(List<FocalWaveformDataRow> deleteRowsList)
        {
            // Rows are removed when they compare equal to any entry in the list, and the rows that
            // remain are renumbered from 0.
            var result = Model.StepPoints.Where(p => deleteRowsList.All(p2 => !p2.Equals(p)));
            Model.StepPoints = new ObservableCollection<FocalWaveformDataRow>(result.Select((point, index) =>
                                            new FocalWaveformDataRow(index, point.FocalPower, point.Time)));

            UpdatePlot();
        }

        public override void UpdateStepPoints(ObservableCollection<FocalWaveformDataRow> newRenderedStepPoints)
        {
            // Each row is replaced by the edited row with the same Index, or kept as it was;
            // edited rows with unknown indices are dropped, and SingleOrDefault throws if two
            // edited rows share an Index.
            Model.StepPoints = new ObservableCollection<FocalWaveformDataRow>(Model.StepPoints.Select(point =>
                               newRenderedStepPoints.SingleOrDefault(p => p.Index == point.Index) ?? point));

            UpdatePlot();
        }

        protected override void UpdatePlotPoints()
        {
            // Each point is plotted at the start time of its step, which is the running sum of the
            // Time values before it.
            double time = 0;
            // ToList runs the lazy Select before the closing point is added, so time already holds
            // the total when that point is built.
            Model.StepPointsChart = new LiveCharts.ChartValues<LiveCharts.Defaults.ObservablePoint>(
                Model.StepPoints.Select(focalWaveformDto =>
                {
                    var temp = new LiveCharts.Defaults.ObservablePoint(time, focalWaveformDto.FocalPower);
                    time += focalWaveformDto.Time;
                    return temp;
                }).ToList());

            // A closing point at the total time holding the last power gives the last step its
            // width; points (1,10) and (2,5) plot as (0,1), (10,2), (15,2), and an empty table
            // gives no points.
            var lastItem = Model.StepPoints.LastOrDefault();
            if (lastItem != null)
            Model.StepPointsChart.Add(new LiveCharts.Defaults.ObservablePoint(time, lastItem.FocalPower));
        }
    }
}
