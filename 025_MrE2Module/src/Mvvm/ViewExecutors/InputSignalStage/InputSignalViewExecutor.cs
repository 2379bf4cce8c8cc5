/*
 * Backs the input-signal widget: it picks an input source per axis, and it reads, pages, imports,
 * exports and writes the arbitrary vector point list of a device. Device calls go through the
 * controller that the holder returns for the widget's electronic id. Reads and writes run on
 * `Task.Run` so the caller does not wait. Each step changes the shared `Model` and then calls
 * `PropagateModelChange`, so the view sees it. Mode changes, real-time toggles and closing the
 * editor are sent as actions through `Dispatch`, not applied here.
 */
using LiveCharts;
using LiveCharts.Defaults;
using MrE2Module.Holders;
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2Module.Mvvm.ViewExecutors.ControlModeStage;
using MrE2Module.Redux.Actions.InputSignal;
using MrE2Module.Resources.Localization;
using Localization = MrE2Module.Resources.Localization.Localization;
using MrE2Module.Services;
using MrE2ModuleSdk.Device;
using MrE2ModuleSdk.Dto;
using LorsaLix.Dtos;
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Unity;
using ActionButtonContextMenuItem = GeneralModuleUi.Mvvm.Module.Model.ActionButtonContextMenuItem;

namespace MrE2Module.Mvvm.ViewExecutors.InputSignalStage
{
    public class InputSignalViewExecutor : AbstractAmplitudeControlCheckViewExecutor<InputSignalModel>, IInputSignalViewExecutor
    {
        /// <summary>
        /// Guards the check-and-set of `_readValuesDisabled` and the start of a write, so two
        /// callers cannot both pass the guard. Only the start is locked; the background task runs
        /// after the lock is released.
        /// </summary>
        private object _lock = new object();
        /// <summary>
        /// Set while a vector read is in flight, so a second `ReadArbitraryVectorValues` call
        /// returns at once. It is cleared both at the end of `ReadVectorValues` and in the task's
        /// finally block, so a read that throws still re-enables reading.
        /// </summary>
        private bool _readValuesDisabled;

        private IMrE2ForMr15Dash30DeviceControllerHolder _productControllersHolder;
        private IImportExportManager _importExportManager;

        /// <summary>
        /// Setter-only property marked with Unity's `[Dependency]`, so the container fills the
        /// private field by property injection. Every controller lookup in this class reads that
        /// field.
        /// </summary>
        [Dependency]
        public IMrE2ForMr15Dash30DeviceControllerHolder ProductControllersHolder
        {
            set => _productControllersHolder = value;
        }

         
        [Dependency]
        public IImportExportManager ImportExport 
        { 
            set => _importExportManager = value; 
        }

        /// <summary>
        /// Builds the starting model: the one-item menu, the four input-source labels offered for
        /// selection, the USB/UART label passed twice, and a false flag.
        /// </summary>
        public override void PostConstructor()
        {
            Model = new InputSignalModel(InputSignalActionList(isVectorEditingEnabled: false), 
                                         ImmutableList.Create(Localization.USB_UART, Localization.SignalGenerator, Localization.ArbitraryVector, Localization.AnalogInput),
                                         Localization.USB_UART,
                                         Localization.USB_UART,
                                         false);
        }

        /// <summary>
        /// Returns the four-item menu (read, import, export, persistent save) when editing is on,
        /// and otherwise only the read item. The ids 0 to 3 here must match the cases in
        /// `ExecuteMenuItem`.
        /// </summary>
        private static ActionButtonContextMenuItem[] InputSignalActionList(bool isVectorEditingEnabled)
        {
            var actionList = new[]
            {
                new ActionButtonContextMenuItem(GeneralModuleUi.Resources.Localization.MenuItems_ReadValuesFromDevice, 0),
                new ActionButtonContextMenuItem(Localization.ImportFile, 1),
                new ActionButtonContextMenuItem(Localization.ExportFile, 2),
                new ActionButtonContextMenuItem(GeneralModuleUi.Resources.Localization.PersistentSave, 3)
            };

            var vectorActionList = new[]
            {
                new ActionButtonContextMenuItem(GeneralModuleUi.Resources.Localization.MenuItems_ReadValuesFromDevice, 0)
            };

            return isVectorEditingEnabled ? actionList : vectorActionList;
        }

        public void SelectionChanged(string selectedMode, EAxis axis)
        {
            Dispatch(new InputSignalChangedModeAction(WidgetId, selectedMode, axis));
        }

        /// <summary>
        /// Routes a menu id to its action. Id 0 reads only while the vector editor is visible. Id 3
        /// writes the current points and also saves them persistently on the device. Any other id
        /// does nothing.
        /// </summary>
        public override void ExecuteMenuItem(int actionItemId)
        {
            switch (actionItemId)
            {
                case 0:
                    if (Model.ArbitraryVectorValuesEdit.ArbitraryVectorEditVisible)
                    {
                        ReadArbitraryVectorValues();
                    }
                    break;
                case 1:
                    ImportValuesToFile();
                    break;
                case 2:
                    ExportValuesToFile();
                    break;
                case 3:
                    EditArbitraryVectorValues(true);
                    break;
            }
        }

        private void ExportValuesToFile()
        {
            // Takes a snapshot of the current coordinates, so the export works on a fixed list
            // even if the collection is replaced later.
            var axisCoordinates = Model.ArbitraryVectorValuesEdit.AxisCoordinates.ToImmutableList();

            if (axisCoordinates == null)
            {
                ShowNotification(Localization.ExportFailed, ENotificationType.Error, 5000);
                return;
            }

            var isValid = _importExportManager.ExportVectorDataFile(axisCoordinates);

            if (isValid)
            {
                ShowNotification(Localization.ExportSuccess, ENotificationType.Success, 5000);
            }
            else
            {
                ShowNotification(Localization.ExportFailed, ENotificationType.Error, 5000);
            }
        }

        private void ImportValuesToFile()
        {
            // A null result from the import manager counts as failure. Any non-null list, even an
            // empty one, replaces the table and the chart.
            var axisCoordinates = _importExportManager.ImportVectorDataFile();

            if (axisCoordinates != null)
            {
                // The table, the chart points and the visible page are rebuilt from the same
                // imported list, so all three stay in step before the one propagation.
                Model.ArbitraryVectorValuesEdit.AxisCoordinates = new ObservableCollection<CoordinateDto>(axisCoordinates);

                Model.ArbitraryVectorValuesEdit.VectorPoints = new ChartValues<ObservablePoint>(axisCoordinates
                                                                    .Select(coordinateDto => new ObservablePoint(coordinateDto.CoordinateX, coordinateDto.CoordinateY)).ToList());

                UpdateRenderedVectorValueRows();

                PropagateModelChange(Model);

                ShowNotification(Localization.ImportSuccess, ENotificationType.Success, 5000);
            }
            else
            {
                ShowNotification(Localization.ImportFailed, ENotificationType.Error, 5000);
            }
        }

        public void ToggleRealTime(bool isRealTime)
        {
            Dispatch(new InputSignalToggleRealTime(WidgetId, isRealTime));
        }

        /// <summary>
        /// Shows the progress indicator and clears the old points on the calling thread before the
        /// slow device read starts. The finally block hides the indicator and re-enables reading,
        /// even if the read throws.
        /// </summary>
        public void ReadArbitraryVectorValues()
        {
            lock (_lock)
            {
                if (_readValuesDisabled) return;

                _readValuesDisabled = true;
                UpdateModelBeforeReading();
                var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);
                Task.Run(() =>
                {
                    try
                    {
                        ReadVectorValues(controller);
                    }
                    finally
                    {
                        Model.ArbitraryVectorValuesEdit.ProgressVisibility = Visibility.Collapsed;
                        PropagateModelChange(Model);
                        _readValuesDisabled = false;
                    }
                });
            }
        }

        /// <summary>
        /// Enables the full menu, because reading counts as entering edit mode. It also empties the
        /// points and table, so stale data does not show while the read runs.
        /// </summary>
        private void UpdateModelBeforeReading()
        {
            Model.ActionList = InputSignalActionList(isVectorEditingEnabled: true).ToImmutableList();
            Model.ArbitraryVectorValuesEdit.ProgressVisibility = Visibility.Visible;
            Model.ArbitraryVectorValuesEdit.VectorPoints = new ChartValues<ObservablePoint>();
            Model.ArbitraryVectorValuesEdit.AxisCoordinates = new ObservableCollection<CoordinateDto>();
            UpdateRenderedVectorValueRows();
            PropagateModelChange(Model);
        }

        private void ReadVectorValues(IMrE2ForMr15Dash30DeviceController controller)
        {
            // Calls `ToList` to enumerate the lazy coordinate sequence once, so each device read
            // runs a single time.
            var axisCoordinateList = new ObservableCollection<CoordinateDto>(GetArbitraryVectorValuesAsCoordinates(controller).ToList());

            // If the device returns nothing, or the read failed, one point (0, 0) is put in its
            // place. This keeps the table and chart non-empty, and writing stays allowed.
            if (!axisCoordinateList.Any())
            {
                axisCoordinateList.Add(new CoordinateDto(index: 0, coordinateX: 0, coordinateY: 0));
            }

            Model.ArbitraryVectorValuesEdit.AxisCoordinates = axisCoordinateList;

            LoadPlotValues(axisCoordinateList);

            // The model is propagated, the plot is loaded again after a short pause, and the model
            // is propagated a second time. Keep this order when changing the refresh.
            Model.ArbitraryVectorValuesEdit.ProgressVisibility = Visibility.Collapsed;
            PropagateModelChange(Model);

            ReloadValuesToDisplayInPlot(axisCoordinateList);

            PropagateModelChange(Model);

            _readValuesDisabled = false;
        }

        /// <summary>
        /// Blocks the background thread for 100 ms, then rebuilds the chart points from the same
        /// list. It must not be called on the UI thread.
        /// </summary>
        private void ReloadValuesToDisplayInPlot(ObservableCollection<CoordinateDto> axisCoordinateList)
        {
            Thread.Sleep(100);
            LoadPlotValues(axisCoordinateList);
        }

        /// <summary>
        /// Converts each coordinate to a chart point (X, Y) and refreshes the visible page. Point
        /// order follows the list order.
        /// </summary>
        private void LoadPlotValues(ObservableCollection<CoordinateDto> axisCoordinateList)
        {
            Model.ArbitraryVectorValuesEdit.VectorPoints = new ChartValues<ObservablePoint>(axisCoordinateList
                                                                .Select(coordinateDto => new ObservablePoint(coordinateDto.CoordinateX, coordinateDto.CoordinateY)).ToList());

            UpdateRenderedVectorValueRows();
        }

        /// <summary>
        /// Shows one page of rows: it skips the offset, then takes up to rows-per-page. For
        /// example, with offset 10, 10 rows per page and 25 coordinates, rows 10 to 19 are shown
        /// and `NumberOfRows` is 25. An offset past the end gives an empty page.
        /// </summary>
        private void UpdateRenderedVectorValueRows()
        {
            Model.ArbitraryVectorValuesEdit.RenderedAxisCoordinates = new ObservableCollection<CoordinateDto>(
                    Model.ArbitraryVectorValuesEdit.AxisCoordinates
                    .Skip(Model.ArbitraryVectorValuesEdit.VectorValuesPageOffset)
                    .Take(Model.ArbitraryVectorValuesEdit.VectorValuesRowsPerPage));

            Model.ArbitraryVectorValuesEdit.NumberOfRows = Model.ArbitraryVectorValuesEdit.AxisCoordinates.Count;
        }

        /// <summary>
        /// Writes the edited points to the device in the background. The `persistence` flag also
        /// makes the device save them to memory. `SaveNotInProgress` is set to false under the
        /// lock, so a second call made during the write is turned away by `CheckEditAllowed`.
        /// </summary>
        public void EditArbitraryVectorValues(bool persistence)
        {
            lock (_lock)
            {
                if (CheckEditAllowed()) return;

                var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);

                Model.ArbitraryVectorValuesEdit.SaveNotInProgress = false;
                Model.ArbitraryVectorValuesEdit.ProgressVisibility = Visibility.Visible;
                PropagateModelChange(Model);

                Task.Run(() =>
                {
                    try
                    {
                        EditValuesInDevice(persistence, controller);
                    }
                    finally
                    {
                        Model.ArbitraryVectorValuesEdit.SaveNotInProgress = true;
                        Model.ArbitraryVectorValuesEdit.ProgressVisibility = Visibility.Collapsed;
                        PropagateModelChange(Model);
                    }
                });
            }
        }

        /// <summary>
        /// Returns true when the write must be skipped: another write is still running (no
        /// message), or there are no coordinates (an error notification is shown).
        /// </summary>
        private bool CheckEditAllowed()
        {
            if (!Model.ArbitraryVectorValuesEdit.SaveNotInProgress)
            {
                return true;
            }

            if (Model.ArbitraryVectorValuesEdit.AxisCoordinates == null || !Model.ArbitraryVectorValuesEdit.AxisCoordinates.Any())
            {
                ShowNotification(Localization.NoValuesToWrite, ENotificationType.Error, 5000);
                return true;
            }

            return false;
        }

        private void EditValuesInDevice(bool persistence, IMrE2ForMr15Dash30DeviceController controller)
        {
            // X values are written first and then Y values, as two separate lists taken from the
            // same coordinates in order. Both lists are the same length.
            controller.WriteArbitraryVectorValues(EAxis.X, Model.ArbitraryVectorValuesEdit.AxisCoordinates.Select(coordinateDto => coordinateDto.CoordinateX).ToList());
            controller.WriteArbitraryVectorValues(EAxis.Y, Model.ArbitraryVectorValuesEdit.AxisCoordinates.Select(coordinateDto => coordinateDto.CoordinateY).ToList());

            if (persistence)
            {
                controller.SaveMemoryPersistence();
            }

            ShowNotification(Localization.ValuesWriteSuccess, ENotificationType.Success, 5000);
            // These flags are reset here after success, and again in the caller's finally block,
            // which also covers the case where a write throws.
            Model.ArbitraryVectorValuesEdit.SaveNotInProgress = true;
            Model.ArbitraryVectorValuesEdit.ProgressVisibility = Visibility.Collapsed;
            PropagateModelChange(Model);

        }

        public void CloseArbitraryVectorEditing()
        {
            // Puts back the one-item menu before dispatching the toggle action, so only the read
            // entry stays offered.
            Model.ActionList = InputSignalActionList(isVectorEditingEnabled: false).ToImmutableList();
            Dispatch(new InputSignalArbitraryVectorToggleEditAction(WidgetId));
        }

        public void ClearArbitraryVectorValues()
        {
            // Clears only the table. Chart points and the page offset stay as they are.
            Model.ArbitraryVectorValuesEdit.AxisCoordinates = new ObservableCollection<CoordinateDto>();
            UpdateRenderedVectorValueRows();
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Moves forward only if the new offset is still inside the list. For example, with 10 rows
        /// per page and 25 coordinates, an offset of 0 becomes 10 and then 20, and from 20 the
        /// proposed 30 is refused.
        /// </summary>
        public void VectorValuesNextPage()
        {
            if (Model.ArbitraryVectorValuesEdit.VectorValuesPageOffset >= 0)
            {
                var newProposedItemOffset = Model.ArbitraryVectorValuesEdit.VectorValuesPageOffset + Model.ArbitraryVectorValuesEdit.VectorValuesRowsPerPage;

                if (newProposedItemOffset < Model.ArbitraryVectorValuesEdit.AxisCoordinates.Count)
                {
                    Model.ArbitraryVectorValuesEdit.VectorValuesPageOffset = newProposedItemOffset;
                    UpdateRenderedVectorValueRows();
                    PropagateModelChange(Model);
                }
            }
        }

        public void VectorValuesPreviousPage()
        {
            if (Model.ArbitraryVectorValuesEdit.VectorValuesPageOffset >= 0)
            {
                // Clamps at zero. For example, offset 10 with 20 rows per page gives -10, which
                // becomes 0.
                var newProposedItemOffset = Model.ArbitraryVectorValuesEdit.VectorValuesPageOffset - Model.ArbitraryVectorValuesEdit.VectorValuesRowsPerPage;

                Model.ArbitraryVectorValuesEdit.VectorValuesPageOffset = newProposedItemOffset >= 0 ? newProposedItemOffset : 0;
                UpdateRenderedVectorValueRows();
                PropagateModelChange(Model);
            }
        }

        /// <summary>
        /// Keeps the current offset, so changing the page size does not move the page start.
        /// </summary>
        public void ChangeVectorValuesRowsPerPage(int numberOfRows)
        {
            Model.ArbitraryVectorValuesEdit.VectorValuesRowsPerPage = numberOfRows;
            UpdateRenderedVectorValueRows();
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Reads the active source of each axis one after the other, X and then Y, and sets both
        /// selections before the single propagation.
        /// </summary>
        public async Task GetValuesFromDevice()
        {
            var systemX = await GetActiveSystem(EAxis.X);
            var systemY = await GetActiveSystem(EAxis.Y);

            Model.SelectedSignalX = systemX;
            Model.SelectedSignalY = systemY;

            PropagateModelChange(Model);
        }

        public async Task ChangeSystemToAnalogInput(EAxis axis)
        {
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);
            // Runs the blocking controller call off the calling thread and awaits it. Any
            // exception comes back through the returned task.
            await Task.Run(() =>
            {
                controller.ChangeActiveInputStageSystem(axis, EmrE2InputStageSystems.AnalogInput);
            });
        }

        public bool IsYChannelEnabled()
        {
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);

            // The Y channel is reported disabled only when resonant amplitude control is available
            // and the device says it is on. Because of `&&`, the device is not read when the
            // feature is unavailable.
            if(IsResonantAmplitudeAvailable() && controller.ReadResonantAmplitudeControlEnabled())
            {
                return false;
            }

            return true;
        }

        private async Task<string> GetActiveSystem(EAxis axis)
        {
            var controller = _productControllersHolder.GetController(WidgetId.ElectronicId);
            var selectedInputStage = await Task.Run(() => controller.ReadActiveInputStageSystem(axis));

            // Maps the device enum to the label the model uses. Any value that is not listed falls
            // back to the USB/UART label.
            switch (selectedInputStage)
            {
                case EmrE2InputStageSystems.USB:
                    return Localization.USB_UART;
                case EmrE2InputStageSystems.ArbitraryVector:
                    return Localization.ArbitraryVector;
                case EmrE2InputStageSystems.SignalGenerator:
                    return Localization.SignalGenerator;
                case EmrE2InputStageSystems.AnalogInput:
                    return Localization.AnalogInput;
                default:
                    return Localization.USB_UART;
            }
        }

        private IEnumerable<CoordinateDto> GetArbitraryVectorValuesAsCoordinates(IMrE2ForMr15Dash30DeviceController controller)
        {
            IList<float> xValues = controller.ReadArbitraryVectorValues(EAxis.X);
            IList<float> yValues = controller.ReadArbitraryVectorValues(EAxis.Y);

            // If either axis read returns null, an error is shown and an empty result is returned.
            // The caller then puts in its single zero point.
            if (xValues == null || yValues == null)
            {
                ShowNotification(Localization.FailedToObtainVectorPointsError, ENotificationType.Error, 5000);
                return new CoordinateDto[0];
            }

            // `Zip` pairs the values by position and stops at the shorter list. For example, 5 X
            // values and 3 Y values give 3 coordinates with indexes 0, 1 and 2.
            var coordinateDtoTupleList = xValues.Zip(yValues, (first, second) => (first, second)).ToList();

            return coordinateDtoTupleList.Select((item, index) => new CoordinateDto(index, item.first, item.second));
        }
    }
}
