/*
 * Backs the analog-mode focal power widget. It keeps a table of rows in the model, each holding an
 * index, a focal power and a voltage, and turns that table into chart points. Rows are changed by
 * inserting, deleting, in-grid edits, file import or export, capturing the live device reading,
 * and reading the device configuration. The bounds given to SetFocalPowerBoundaries are used for
 * clamping, validation and the linear chart, so they should be set before those run. Writing to
 * the device either switches to a linear transition, or checks the table and uploads the point
 * count, each point and then analog mode.
 */
using FenbeZa.Holders;
using FenbeZa.Services;
using ZalvaNex.Device;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LiveCharts.Defaults;
using LiveCharts;
using FenbeZa.Mvvm.Models.FocalPower;
using FenbeZa.Dto;
using FenbeZa.Resources;
using FenbeZa.Utils;
using LorsaLix.Dtos;
using System.Collections.Immutable;
using GeneralModuleCore.Dtos;
using Unity;

namespace FenbeZa.Mvvm.ViewExecutors.FocalPower
{
    /// <summary>
    /// Defines view executor for FocalSystemAnalogMode widget.
    /// </summary>
    public class FocalSystemAnalogModeViewExecutor : AbstractFocalSystemGridPlotViewExecutor<FocalSystemAnalogModeModel, 
                                                                                             FocalAnalogDataRow>, 
                                                     IFocalSystemAnalogModeViewExecutor
    {
        /// <summary>
        /// Focal power bounds used when clamping edits, validating before upload and drawing the
        /// linear chart; both are 0 until SetFocalPowerBoundaries is called.
        /// </summary>
        private float _maximumFocalPower;
        private float _minimumFocalPower;

        /// <summary>
        /// Gets or sets ITalvedexDriverDeviceControllerHolder.
        /// </summary>
        [Dependency]
        public ITalvedexDriverDeviceControllerHolder ControllerHolder { private get; set; }

        /// <summary>
        /// Gets or sets IConfigurationTranslatorService.
        /// </summary>
        [Dependency]
        public IConfigurationTranslatorService ConfigurationTranslatorService { private get; set; }

        /// <summary>
        /// Gets or sets IImportExportManager.
        /// </summary>
        [Dependency]
        public IImportExportManager ImportExportManager { private get; set; }

        /// <inheritdoc />
        public override void PostConstructor()
        {
            Model = new FocalSystemAnalogModeModel();
        }

        /// <inheritdoc />
        public override void ExecuteMenuItem(int actionItemId)
        {
            // Every menu action is ignored while the mode is not selected. Id 0 reads from the
            // device, 1 imports, 2 exports, and any other id does nothing.
            if (!Model.IsModeSelected)
            {
                return;
            }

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
            }
        }

        private void ImportValuesFromFile()
        {
            // A null result is treated as a failed import. Otherwise the table is replaced by the
            // rows as imported, keeping their own indexes.
            var importedRows = ImportExportManager.ImportAnalogPoints();

            if (!(importedRows is null))
            {
                Model.StepPoints = new ObservableCollection<FocalAnalogDataRow>(importedRows);
                UpdatePlot();

                ShowNotification(Localization.ImportSuccess, ENotificationType.Success);
            }
            else
            {
                ShowNotification(Localization.ImportFailed, ENotificationType.Failure);
            }
        }

        private void ExportValuesToFile()
        {
            // The snapshot of the current rows is what gets exported.
            var points = Model.StepPoints.ToImmutableList();
            if (points is null)
            {
                ShowNotification(Localization.ExportFailed, ENotificationType.Failure);
            }
            else
            {
                var isExported = ImportExportManager.ExportAnalogPoints(points);
                if (isExported)
                {
                    ShowNotification(Localization.ExportSuccess, ENotificationType.Success);
                }
                else
                {
                    ShowNotification(Localization.ExportFailed, ENotificationType.Failure);
                }
            }
        }

        /// <inheritdoc />
        public override void InsertRow(FocalAnalogDataRow selectedRow)
        {
            // Inserting stops silently once the table holds the maximum number of points.
            if (Model.StepPoints.Count == FenbeZaConstants.Limits.MaximumNumberOfAnalogPoints)
            {
                return;
            }

            if (selectedRow is null)
            {
                // With no selection the new zero row is appended with index last+1, or 0 for an
                // empty table, so nothing needs renumbering.
                Model.StepPoints.Add(Model.StepPoints.Count != 0 ? new FocalAnalogDataRow(Model.StepPoints.Last().Index + 1, 0, 0) : new FocalAnalogDataRow(0, 0, 0));
            }
            else
            {
                // The zero row goes right after the row equal to the selection and briefly shares
                // its index. The next line rebuilds the collection so indexes run 0..n-1 again;
                // for example, inserting after index 1 of three rows gives 0,1,2,3, with the new
                // row at 2.
                Model.StepPoints.Insert(Model.StepPoints.IndexOf(Model.StepPoints.FirstOrDefault(row => row.Equals(selectedRow))) + 1, new FocalAnalogDataRow(selectedRow.Index, 0, 0));
                Model.StepPoints = new ObservableCollection<FocalAnalogDataRow>(Model.StepPoints.Select((point, index) => new FocalAnalogDataRow(index, point.FocalPower, point.Voltage)));
            }

            UpdateRenderedPlotPoints();
            PropagateModelChange(Model);
        }

        /// <inheritdoc />
        public override void DeleteRows(List<FocalAnalogDataRow> deleteRowsList)
        {
            // Keeps the rows that equal none of the rows in the list, then renumbers the survivors
            // from 0. Deleting rows 1 of 0,1,2 leaves the old rows 0 and 2, numbered 0 and 1.
            var deletedPoints = Model.StepPoints.Where(p => deleteRowsList.All(p2 => !p2.Equals(p)));
            Model.StepPoints = new ObservableCollection<FocalAnalogDataRow>(deletedPoints.Select((point, index) => new FocalAnalogDataRow(index, point.FocalPower, point.Voltage)));

            UpdatePlot();
        }

        /// <inheritdoc />
        public override void UpdateStepPoints(ObservableCollection<FocalAnalogDataRow> newRenderedStepPoints)
        {
            // Each existing row is matched by Index to an edited row, and SingleOrDefault throws
            // if two edited rows share an index. A matched row takes the edited values clamped to
            // the focal power bounds and the voltage limits. The table is then sorted by voltage
            // and renumbered. For example, rows at 2 V and 5 V, with the first edited to 7 V,
            // become 5 V as index 0 and 7 V as index 1.
            Model.StepPoints = new ObservableCollection<FocalAnalogDataRow>(Model.StepPoints
                                                                          .Select(point =>
                                                                          {
                                                                              var newPoint = newRenderedStepPoints.SingleOrDefault(p => p.Index == point.Index);
                                                                              return newPoint is null 
                                                                                  ? point 
                                                                                  : new FocalAnalogDataRow(newPoint.Index, 
                                                                                                           newPoint.FocalPower.Clamp(_minimumFocalPower, _maximumFocalPower),
                                                                                                           newPoint.Voltage.Clamp(FenbeZaConstants.Limits.MinimumVoltage, FenbeZaConstants.Limits.MaximumVoltage));
                                                                          })
                                                                          .OrderBy(orderPoint => orderPoint.Voltage)
                                                                          .Select((indexPoint, index) => new FocalAnalogDataRow(index, indexPoint.FocalPower, indexPoint.Voltage)).ToList());

            UpdatePlot();
        }

        public void IsAnalogTransitionChanged(bool value)
        {
            // Turning the transition off shows the fixed linear line instead of the table, while
            // turning it on plots the stored rows again.
            Model.IsAnalogTransition = value;
            if(!value)
            {
                Model.StepPointsChart = GetLinearTransitionPoints();
            }
            else
            {
                UpdatePlotPoints();
            }
            PropagateModelChange(Model);
        }

        public async Task SetToDevice()
        {
            // For a linear transition, non-linear mode is switched off before analog mode is set,
            // each as a blocking controller call on the thread pool.
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);

            if (!Model.IsAnalogTransition)
            {
                await Task.Run(() => controller.TurnOffNonLinearAnalogTransition());
                await Task.Run(() => controller.SetAnalogMode());
            }
            else
            {
                await SetNonLinearTransition(controller);
            }
        }

        private async Task SetNonLinearTransition(ITalvedexDriverDeviceController controller)
        {
            // The point count is checked before the values, and either failure returns before any
            // controller call, so nothing is sent for an invalid table.
            if (!IsNumberOfPointsValid())
            {
                ShowNotification(Localization.NumberOfPointsOutOfRange + " (2,10)", ENotificationType.Failure);
                return;
            }

            if (!ArePointsValuesValid())
            {
                return;
            }

            await SetAnalogTransitionPoints(controller);
        }

        private async Task SetAnalogTransitionPoints(ITalvedexDriverDeviceController controller)
        {
            // Progress and the in-progress flag are reset and published before the background
            // upload starts.
            Model.ProgressValue = 0;
            Model.SettingPointsInProgress = true;
            PropagateModelChange(Model);

            try
            {
                await Task.Run(() =>
                {
                    // The device receives the point count first, then each point numbered from 0
                    // in table order, and analog mode last. Progress grows by 100/count per point,
                    // so 4 points step it 25, 50, 75, 100.
                    controller.SetAnalogNumberOfPoints(Model.StepPoints.Count);
                    var pointNumber = 0;

                    foreach (var point in Model.StepPoints)
                    {
                        controller.SetAnalogPoint(pointNumber, point.Voltage, point.FocalPower);

                        pointNumber++;
                        Model.ProgressValue += 100d / Model.StepPoints.Count;
                        PropagateModelChange(Model);
                    }
                    controller.SetAnalogMode();
                });
            }
            finally
            {
                // The flag is cleared whether or not the upload completes.
                Model.SettingPointsInProgress = false;
                PropagateModelChange(Model);
            }
        }

        private bool ArePointsValuesValid()
        {
            // Stops at the first row out of range and reports its index and the allowed range.
            // Focal power is checked before voltage, so a row with both out of range reports only
            // the focal power.
            foreach(var point in Model.StepPoints)
            {
                if(point.FocalPower < _minimumFocalPower || point.FocalPower > _maximumFocalPower)
                {
                    ShowNotification(Localization.FocalPowerRangeNotification + $" ({point.Index}, {_minimumFocalPower} - {_maximumFocalPower})", ENotificationType.Failure);
                    return false;
                }

                if(point.Voltage < FenbeZaConstants.Limits.MinimumVoltage || point.Voltage > FenbeZaConstants.Limits.MaximumVoltage)
                {
                    ShowNotification(Localization.VoltageRangeNotification + $" ({point.Index}, 0 - 10)", ENotificationType.Failure);
                    return false;
                }
            }

            return true;
        }

        private bool IsNumberOfPointsValid()
        {
            return Model.StepPoints.Count >= FenbeZaConstants.Limits.MinimumNumberOfAnalogPoints && Model.StepPoints.Count <= FenbeZaConstants.Limits.MaximumNumberOfAnalogPoints;
        }

        public void SetFocalPowerBoundaries(float minimum, float maximum)
        {
            _minimumFocalPower = minimum;
            _maximumFocalPower = maximum;
        }

        public void AddCurrentAnalogPoint()
        {
            // Appends the device's live focal power and input voltage as a new row with index
            // last+1, or 0 for an empty table. It stops silently at the maximum number of points.
            if (Model.StepPoints.Count == FenbeZaConstants.Limits.MaximumNumberOfAnalogPoints)
            {
                return;
            }

            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            var focalPower = controller.ReadActualFocalPower();
            var voltage = controller.ReadActualAnalogInputVoltage();

            Model.StepPoints.Add(Model.StepPoints.Count != 0 ? new FocalAnalogDataRow(Model.StepPoints.Last().Index + 1, focalPower, voltage) : new FocalAnalogDataRow(0, focalPower, voltage));
            UpdatePlot();
        }

        /// <inheritdoc />
        public override async Task GetValuesFromDevice()
        {
            var controller = ControllerHolder.GetController(WidgetId.ElectronicId);
            // The raw configuration is read on the thread pool and then translated.
            var readConfiguration = await Task.Run(() => controller.ReadConfiguration());

            var configuration = ConfigurationTranslatorService.TranslateConfiguration(readConfiguration);

            // A null analog profile configuration means a linear transition, so the linear line is
            // shown and the stored rows are left untouched.
            if (configuration.AnalogProfileConfiguration.Configuration is null)
            {
                Model.IsAnalogTransition = false;
                Model.StepPointsChart = GetLinearTransitionPoints();
                PropagateModelChange(Model);
                return;
            }

            Model.IsAnalogTransition = true;

            // Device points replace the table in the order they arrive and are renumbered from 0.
            Model.StepPoints = new ObservableCollection<FocalAnalogDataRow>(configuration.AnalogProfileConfiguration.AnalogPoints.Select((point, index) => new FocalAnalogDataRow(index, point.FocalPower, point.Voltage)).ToList());
            UpdatePlot();
        }

        private ChartValues<ObservablePoint> GetLinearTransitionPoints()
        {
            // Step for the linear plot. With min 1 and max 5 it is 0.4, giving 1, 1.8, 2.6, 3.4, 4.2 at
            // 0..8 V. The 10 V point uses the maximum directly.
            var dopLength = (_maximumFocalPower - _minimumFocalPower) / 10;
            // Six points at 0, 2, 4, 6, 8 and 10 V, with voltage on X and focal power on Y.
            var stepPointsChart = new ChartValues<ObservablePoint>
            {
                new ObservablePoint(0, _minimumFocalPower),
                new ObservablePoint(2, _minimumFocalPower + (2 * dopLength)),
                new ObservablePoint(4, _minimumFocalPower + (4 * dopLength)),
                new ObservablePoint(6, _minimumFocalPower + (6 * dopLength)),
                new ObservablePoint(8, _minimumFocalPower + (8 * dopLength)),
                new ObservablePoint(10, _maximumFocalPower),
            };

            return stepPointsChart;
        }

        /// <inheritdoc />
        protected override void UpdatePlotPoints()
        {
            // The chart uses voltage as X and focal power as Y. With two or more rows, the first
            // and last focal powers are extended flat to 0 V and 10 V so the line spans the full
            // range. For example, rows (2 V, 1.5) and (8 V, 4) give (0,1.5), (2,1.5), (8,4),
            // (10,4).
            Model.StepPointsChart = new ChartValues<ObservablePoint>(Model.StepPoints.Select(point => new ObservablePoint(point.Voltage, point.FocalPower)));
            if (Model.StepPoints.Count >= 2)
            {
                Model.StepPointsChart.Insert(0, new ObservablePoint(0, Model.StepPoints.First().FocalPower));
                Model.StepPointsChart.Add(new ObservablePoint(10, Model.StepPoints.Last().FocalPower));
            }
        }
    }
}
