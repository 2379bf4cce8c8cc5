/*
 * Keeps a table of voltage-to-focal-power points for the device's analog mode. It fills that table
 * by reading the device, importing a file or editing rows, and charts it. Row edits build a new
 * Model.StepPoints with indexes renumbered from zero and then refresh the plot. The focal power
 * limits from SetFocalPowerBoundaries are used for clamping, validation and the linear reference
 * chart, so they need to be set before any of those run. SetToDevice either switches the device to
 * linear analog mode or checks the table and uploads it point by point, reporting progress.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using GeneralLensesModule.Dtos;
using GeneralLensesModule.Mvvm.ViewExecutors;
using GeneralModuleCore.Dtos;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Mvvm.Module.ViewExecutor.Rendering;
using FenbeZa.Holders;
using FenbeZa.Mvvm.Models.FocalPower;
using FenbeZa.Resources;
using FenbeZa.Services;
using ZalvaNex.Device;
using LiveCharts;
using LiveCharts.Defaults;
using Unity;

namespace FenbeZa.Mvvm.ViewExecutors.FocalPower
{
    public class FocalSystemAnalogModeViewExecutor : AbstractFocalSystemGridPlotViewExecutor<FocalSystemAnalogModeModel, FocalAnalogDataRow>, IFocalSystemAnalogModeViewExecutor
    {
        /// <summary>
        /// Both bounds stay at zero until SetFocalPowerBoundaries runs. In that state validation
        /// rejects any nonzero focal power and the linear chart is flat at zero.
        /// </summary>
        private float _maximumFocalPower;
        private float _minimumFocalPower;

        [Dependency]
        public ITalvedexDriverDeviceControllerHolder ControllerHolder { private get; set; }

        [Dependency]
        public IConfigurationTranslatorService ConfigurationTranslatorService { private get; set; }

        [Dependency]
        public ITalvedexImportExportManager TalvedexImportExportManager { private get; set; }

        public override void PostConstructor()
        {
            Model = new FocalSystemAnalogModeModel();
        }

        /// <summary>
        /// Action 0 reads from the device, 1 imports and 2 exports. Other ids, and any action while
        /// no mode is selected, do nothing. The device read's task is not awaited here, so it
        /// finishes after this method returns.
        /// </summary>
        public override void ExecuteMenuItem(int actionItemId)
        {
            if (Model.IsModeSelected)
            {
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
        }

        private void ImportValuesFromFile()
        {
            // A null result counts as a failed import. Otherwise the imported rows replace the
            // whole table as they are, without renumbering.
            var importedPoints = TalvedexImportExportManager.ImportAnalogPoints();
            if (importedPoints != null)
            {
                Model.StepPoints = new ObservableCollection<FocalAnalogDataRow>(importedPoints);
                UpdatePlot();
                ShowNotification(Localization.ImportSuccess, LorsaLix.Dtos.ENotificationType.Success, 5000);
            }
            else
            {
                ShowNotification(Localization.ImportFailed, LorsaLix.Dtos.ENotificationType.Error, 5000);
            }
        }

        private void ExportValuesToFile()
        {
            // The manager exports an immutable snapshot, so later edits to the table do not change
            // the exported list.
            var analogPoints = Model.StepPoints.ToImmutableList();
            if (analogPoints == null)
            {
                ShowNotification(Localization.ExportFailed, LorsaLix.Dtos.ENotificationType.Error, 5000);
                return;
            }

            if (TalvedexImportExportManager.ExportAnalogPoints(analogPoints))
                ShowNotification(Localization.ExportSuccess, LorsaLix.Dtos.ENotificationType.Success, 5000);
            else
                ShowNotification(Localization.ExportFailed, LorsaLix.Dtos.ENotificationType.Error, 5000);
        }

        /// <summary>
        /// With no selection, a zero row is appended with index last+1, or 0 if the table is empty.
        /// With a selection, a zero row goes directly after the first equal row and the whole table
        /// is then renumbered. For example, with rows 0,1,2 and row 1 selected, the new row lands
        /// at position 2 and renumbering gives 0,1,2,3.
        /// </summary>
        public override void InsertRow(FocalAnalogDataRow selectedRow)
        {
            // Ten rows is the limit for manual insertion.
            if (Model.StepPoints.Count == 10)
            {
                return;
            }

            if (selectedRow == null)
            {
                Model.StepPoints.Add(Model.StepPoints.Count != 0
                    ? new FocalAnalogDataRow(Model.StepPoints.Last().Index + 1, 0, 0)
                    : new FocalAnalogDataRow(0, 0, 0));
            }
            else
            {
                // If no row equals the selection, IndexOf returns -1, so the new row is inserted
                // at the front.
                Model.StepPoints.
                    Insert(Model.StepPoints.IndexOf(Model.StepPoints.FirstOrDefault(row => row.Equals(selectedRow)))+1, new FocalAnalogDataRow(selectedRow.Index, 0,0));

                Model.StepPoints = new ObservableCollection<FocalAnalogDataRow>(Model.StepPoints.Select((point, index) => new FocalAnalogDataRow(index, point.FocalPower, point.Voltage)));
            }

            UpdateRenderedPlotPoints();
            PropagateModelChange(Model);
        }

        public override void DeleteRows(List<FocalAnalogDataRow> deleteRowsList)
        {
            // The filter is lazy. It runs while the new collection below is being built, so it
            // still reads the old table before Model.StepPoints is replaced.
            var removedPoints = Model.StepPoints.Where(p => deleteRowsList.All(p2 => !p2.Equals(p)));

            // Surviving rows are renumbered by position. Deleting row 1 from rows 0,1,2 leaves
            // rows numbered 0 and 1.
            Model.StepPoints = new ObservableCollection<FocalAnalogDataRow>(removedPoints.Select(
                (point, index) => new FocalAnalogDataRow(index, point.FocalPower, point.Voltage)));

            UpdatePlot();
        }

        /// <summary>
        /// Edited rows are matched to existing rows by Index. SingleOrDefault throws if two edited
        /// rows share an index. Each match is passed through Clamp with the focal power bounds and
        /// with 0–10 volts. The table is then sorted by voltage and renumbered. For example, rows
        /// (0: 2 V) and (1: 5 V) with row 1 edited to 1 V become (0: 1 V) and (1: 2 V).
        /// </summary>
        public override void UpdateStepPoints(
          ObservableCollection<FocalAnalogDataRow> newRenderedStepPoints)
        {
            Model.StepPoints =
              new ObservableCollection<FocalAnalogDataRow>(
                Model.StepPoints.Select(point =>
                {
                    FocalAnalogDataRow changedPoint =
                      newRenderedStepPoints.SingleOrDefault(
                        p => p.Index == point.Index);
                    if (changedPoint != null)
                    {
                        float focalPower = changedPoint.FocalPower.Clamp(_minimumFocalPower, _maximumFocalPower);
                        float voltage = changedPoint.Voltage.Clamp(0, 10);
                        return new FocalAnalogDataRow(changedPoint.Index, focalPower, voltage);
                    }

                    return point;
                }).OrderBy(orderPoint => orderPoint.Voltage)
                  .Select((indexPoint, index) => new FocalAnalogDataRow(index,
                    indexPoint.FocalPower, indexPoint.Voltage)));

            UpdatePlot();
        }

        /// <summary>
        /// When unchecked, the chart shows the linear reference line and the table is left as it
        /// is. When checked, the chart is rebuilt from the table.
        /// </summary>
        public void IsAnalogTransitionChanged(bool value)
        {
            Model.IsAnalogTransition = value;
            if (!value)
            {
                Model.StepPointsChart = GetLinearTransitionPoints();
            }
            else
            {
                UpdatePlotPoints();
            }

            PropagateModelChange(Model);
        }

        /// <summary>
        /// Each device call runs on the thread pool through Task.Run, and the calls are awaited one
        /// after another.
        /// </summary>
        public async Task SetToDevice()
        {
            var controller =
                ControllerHolder.GetController(WidgetId.ElectronicId);

            if (!Model.IsAnalogTransition)
            {
                // The non-linear transition is switched off before analog mode is selected.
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
            // The point count is checked before any values, and only the first problem found is
            // reported.
            if (!IsNumberOfPointsValid())
            {
                ShowNotification(
                  Localization.NumberOfPointsOutOfRange + " (2,10)",
                  LorsaLix.Dtos.ENotificationType.Error, 5000);
                return;
            }

            if (!ArePointsValuesValid())
            {
                return;
            }

            await SetAnalogTransitionPoints(controller);
        }

        /// <summary>
        /// The flag and a zeroed progress value are published before the upload starts. Each point
        /// adds 100/count, so four points move progress by 25 each until it reaches 100.
        /// </summary>
        private async Task SetAnalogTransitionPoints(ITalvedexDriverDeviceController controller)
        {
            Model.ProgressValue = 0;
            Model.SettingPointsInProgress = true;
            PropagateModelChange(Model);
            try
            {
                await Task.Run(() =>
                {
                    // The device gets the point count before the points. The slot number sent with
                    // each point is its position in the table, not its Index.
                    controller.SetAnalogNumberOfPoints(Model.StepPoints.Count);
                    int index = 0;
                    foreach (var point in Model.StepPoints)
                    {
                        controller.SetAnalogPoint(index, point.Voltage, point.FocalPower);
                        index++;
                        Model.ProgressValue += 100.0 / Model.StepPoints.Count;
                        PropagateModelChange(Model);
                    }

                    // Analog mode is selected only after every point has been sent.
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

        /// <summary>
        /// Points are checked in table order, focal power before voltage. The check stops at the
        /// first point out of range and names that point's index and the allowed range.
        /// </summary>
        private bool ArePointsValuesValid()
        {
            foreach (var analogPoint in Model.StepPoints)
            {
                if (analogPoint.FocalPower < _minimumFocalPower ||
                    analogPoint.FocalPower > _maximumFocalPower)
                {
                    ShowNotification(Localization.FocalPowerRangeNotification +
                                     $" ({analogPoint.Index}, {_minimumFocalPower} - {_maximumFocalPower})",
                        LorsaLix.Dtos.ENotificationType.Error, 5000);
                    return false;
                }

                if (analogPoint.Voltage < 0f || analogPoint.Voltage > 10f)
                {
                    ShowNotification(Localization.VoltageRangeNotification +
                                     $" ({analogPoint.Index}, 0 - 10)",
                        LorsaLix.Dtos.ENotificationType.Error, 5000);
                    return false;
                }
            }

            return true;
        }

        private bool IsNumberOfPointsValid()
        {
            return Model.StepPoints.Count >= 2 &&
                   Model.StepPoints.Count <= 10;
        }

        /// <summary>
        /// The bounds are stored as given. Nothing checks that minimum is not greater than maximum.
        /// </summary>
        public void SetFocalPowerBoundaries(float minimum, float maximum)
        {
            _minimumFocalPower = minimum;
            _maximumFocalPower = maximum;
        }

        /// <summary>
        /// The live focal power and input voltage are read from the device and added as a new last
        /// row. Unlike UpdateStepPoints, this does not sort the table by voltage.
        /// </summary>
        public void AddCurrentAnalogPoint()
        {
            if (Model.StepPoints.Count == 10)
            {
                return;
            }

            var controller =
                ControllerHolder.GetController(WidgetId.ElectronicId);

            var focalPowerValue = controller.ReadActualFocalPower();
            var actualAnalogInputVoltageValue = controller.ReadActualAnalogInputVoltage();

            Model.StepPoints.Add(Model.StepPoints.Count != 0
                ? new FocalAnalogDataRow(Model.StepPoints.Last().Index + 1,focalPowerValue, actualAnalogInputVoltageValue)
                : new FocalAnalogDataRow(0,focalPowerValue, actualAnalogInputVoltageValue));
            UpdatePlot();
        }

        public override async Task GetValuesFromDevice()
        {
            var controller =
                ControllerHolder.GetController(WidgetId.ElectronicId);

            // The configuration text is read on the thread pool, then translated into a
            // configuration object here.
            var stringConfig = await Task.Run(() => controller.ReadConfiguration());

            TalvedexConfiguration configuration = ConfigurationTranslatorService.TranslateConfiguration(stringConfig);

            // A configuration without an analog profile puts the view into linear mode. Only the
            // chart changes; the current table stays.
            if (configuration.AnalogProfileConfiguration.Configuration == null)
            {
                Model.IsAnalogTransition = false;
                Model.StepPointsChart = GetLinearTransitionPoints();
                PropagateModelChange(Model);
                return;
            }

            Model.IsAnalogTransition = true;
            // Points from the device are numbered by their position in the received list.
            Model.StepPoints = new ObservableCollection<FocalAnalogDataRow>(
                configuration.AnalogProfileConfiguration.AnalogPoints
                    .Select((point,index)=> new FocalAnalogDataRow(index, point.FocalPower, point.Voltage)).ToList());
            UpdatePlot();
        }

        /// <summary>
        /// The reference line has six points at 0, 2, 4, 6, 8 and 10 V, with focal power rising
        /// evenly across the bounds. For example, min -2 and max 8 give a step of 1 and focal
        /// powers -2, 0, 2, 4, 6 and 8.
        /// </summary>
        private ChartValues<ObservablePoint> GetLinearTransitionPoints()
        {
            float step = (Math.Abs(_maximumFocalPower - _minimumFocalPower)) / 10;
            ChartValues<ObservablePoint> observablePoints = new ChartValues<ObservablePoint>
            {
              new ObservablePoint(0.0, _minimumFocalPower),
              new ObservablePoint(2.0, _minimumFocalPower + (2 * step)),
              new ObservablePoint(4.0, _minimumFocalPower + (4 * step)),
              new ObservablePoint(6.0, _minimumFocalPower + (6 * step)),
              new ObservablePoint(8.0, _minimumFocalPower + (8 * step)),
              new ObservablePoint(10.0, _maximumFocalPower)
            };
            return observablePoints;
        }

        /// <summary>
        /// Each row is plotted with voltage on x and focal power on y. With fewer than two rows the
        /// chart shows only those rows.
        /// </summary>
        protected override void UpdatePlotPoints()
        {
            Model.StepPointsChart = new ChartValues<ObservablePoint>(
                Model.StepPoints.Select(point => new ObservablePoint(point.Voltage, point.FocalPower)));

            if (Model.StepPoints.Count < 2)
            {
                return;
            }

            // The curve is extended flat to 0 V and 10 V using the focal power of the first and
            // last rows. For example, rows (2 V, 1) and (8 V, 5) are charted as (0,1), (2,1),
            // (8,5), (10,5).
            Model.StepPointsChart.Insert(0, new ObservablePoint(0.0, Model.StepPoints.First().FocalPower));
            Model.StepPointsChart.Add(new ObservablePoint(10.0, Model.StepPoints.Last().FocalPower));
        }
    }
}
