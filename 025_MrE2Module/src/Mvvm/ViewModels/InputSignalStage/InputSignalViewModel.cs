/*
 * Serves as the view model for the input signal stage widget. It holds the X and Y signal choices,
 * the real-time toggle and the arbitrary-vector editing table with its paging, chart points and
 * value range, and passes user actions to ViewExecutorModule. Six injected child view models do
 * the per-source device writes, covering USB UART, signal generator and arbitrary vector for each
 * axis; SetToDevice picks among them by the localized name of the selected signal. PostConstructor
 * finishes the children and attaches their models to this widget's model, and PostRegistration
 * then loads device values. OnViewExecutorChange copies model state back into the properties,
 * mostly behind inequality checks, because several setters call into the executor.
 */
using System;
using Prism.Commands;
using System.Collections.Generic;
using MrE2Module.Mvvm.Models.InputSignalStage;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Linq;
using LiveCharts;
using LiveCharts.Defaults;
using System.Collections.Immutable;
using MrE2Module.Mvvm.ViewExecutors.InputSignalStage;
using MrE2Module.Resources.Localization;
using Localization = MrE2Module.Resources.Localization.Localization;
using MrE2Module.Utils;
using MrE2ModuleSdk.Dto;

namespace MrE2Module.Mvvm.ViewModels.InputSignalStage
{
    /// <summary>
    /// The generic arguments tie this view model to its executor interface and its model type, so
    /// ViewExecutorModule.Model is an InputSignalModel.
    /// </summary>
    public class InputSignalViewModel : GeneralModuleUi.Mvvm.Module.ViewModel.AbstractWidgetViewModel<IInputSignalViewExecutor, InputSignalModel,
        InputSignalViewModel>
    {
        private ImmutableList<string> _signals;
        private string _selectedSignalX;
        private string _selectedSignalY;
        private bool _isRealTimeInputEnabled;
        private bool _arbitraryVectorEditVisible;
        private ObservableCollection<CoordinateDto> _arbitraryVectorEditValues;
        private Visibility _progressVisibility;
        private ChartValues<ObservablePoint> _vectorPoints;
        private int _vectorValuesPageOffset;
        private int _vectorValuesRowsPerPage;
        private int _vectorValuesNumberOfRows;
        private string _pageDescription;
        private SeriesCollection _seriesCollection;
        private bool _saveNotInProgress;
        /// <summary>
        /// Starts as true, so the start button is usable before the first model update arrives;
        /// afterwards OnViewExecutorChange sets it to the inverse of the model's real-time flag.
        /// </summary>
        private bool _isStartButtonVisibleAndEnabled = true;
        private bool _isYAxisEnabled;
        private double _vectorMinValue;
        private double _vectorMaxValue;
        public ICommand ToggleRunningCommand { get; set; }
        public ICommand SaveValuesCommand { get; set; }
        public ICommand CloseEditingCommand { get; set; }
        public ICommand NextPageCommand { get; set; }
        public ICommand PreviousPageCommand { get; set; }

        /// <summary>
        /// Row counts offered for the vector table page size; choosing one goes through
        /// VectorValuesRowsPerPage and so reaches the executor.
        /// </summary>
        private ObservableCollection<int> _rowsPerPageOptions = new ObservableCollection<int>
        {
            10, 20, 50, 100
        };

        public InputSignalViewModel()
        {
            // The command does not toggle anything itself: it runs SetToDevice, which writes the
            // currently selected source for each active axis.
            ToggleRunningCommand = new DelegateCommand(SetToDevice);

            SaveValuesCommand = new DelegateCommand(() => ViewExecutorModule.EditArbitraryVectorValues(false));

            CloseEditingCommand = new DelegateCommand(() => ViewExecutorModule.CloseArbitraryVectorEditing());
            NextPageCommand = new DelegateCommand(() => ViewExecutorModule.VectorValuesNextPage());
            PreviousPageCommand = new DelegateCommand(() => ViewExecutorModule.VectorValuesPreviousPage());
        }
        
        public void SetToDevice()
        {
            // Keyed by localized display strings, so SelectedSignalX and SelectedSignalY must hold
            // exactly these texts for anything to be written; a selected name with no entry here
            // does nothing for that axis.
            var axisXWidgetActionDictionary = new Dictionary<string, Action<EAxis>>
            {
                { Localization.USB_UART, axis => { 
                    // Each source has a separate view model instance per axis, so the lambda picks
                    // the X or Y instance from the axis argument.
                    if(axis == EAxis.X) InputSignalUsbUartViewModelX.WriteValuesToDevice();
                    else InputSignalUsbUartViewModelY.WriteValuesToDevice();
                } },
                { Localization.SignalGenerator, axis => { 
                    if(axis == EAxis.X) InputSignalSignalGeneratorViewModelX.WriteValuesToDevice();
                    else InputSignalSignalGeneratorViewModelY.WriteValuesToDevice();
                } },
                { Localization.ArbitraryVector, axis => { 
                    if(axis == EAxis.X) InputSignalArbitraryVectorViewModelX.WriteValuesToDevice();
                    else InputSignalArbitraryVectorViewModelY.WriteValuesToDevice();
                } },
                { Localization.AnalogInput, axis => ViewExecutorModule.ChangeSystemToAnalogInput(axis) },
            };
            
            // The X axis is always attempted.
            if (axisXWidgetActionDictionary.TryGetValue(SelectedSignalX, out var actionX))
            {
                actionX(EAxis.X);
            }

            // The Y selection is looked up only when the executor reports the Y channel as
            // enabled; otherwise the && short-circuits and nothing is written for Y.
            if (ViewExecutorModule.IsYChannelEnabled() && axisXWidgetActionDictionary.TryGetValue(SelectedSignalY, out var actionY))
            {
                actionY(EAxis.Y);
            }
        }

        /// <summary>
        /// Named Unity registrations tell apart the X and Y instances of the same child view model
        /// type; the same pattern follows for each source and axis.
        /// </summary>
        [Unity.Dependency("InputSignalUsbUartViewModelX")]
        public InputSignalUsbUartViewModel InputSignalUsbUartViewModelX { get; set; }

        [Unity.Dependency("InputSignalSignalGeneratorViewModelX")]
        public InputSignalSignalGeneratorViewModel InputSignalSignalGeneratorViewModelX { get; set; }

        [Unity.Dependency("InputSignalArbitraryVectorViewModelX")]
        public InputSignalArbitraryVectorViewModel InputSignalArbitraryVectorViewModelX { get; set; }
        
        [Unity.Dependency("InputSignalUsbUartViewModelY")]
        public InputSignalUsbUartViewModel InputSignalUsbUartViewModelY { get; set; }

        [Unity.Dependency("InputSignalSignalGeneratorViewModelY")]
        public InputSignalSignalGeneratorViewModel InputSignalSignalGeneratorViewModelY { get; set; }

        [Unity.Dependency("InputSignalArbitraryVectorViewModelY")]
        public InputSignalArbitraryVectorViewModel InputSignalArbitraryVectorViewModelY { get; set; }
        
        public ImmutableList<string> Signals
        {
            get => _signals;
            set => SetProperty(ref _signals, value);
        }

        public SeriesCollection SeriesCollection
        {
            get => _seriesCollection;
            set => SetProperty(ref _seriesCollection, value);
        }

        public bool IsStartButtonVisibleAndEnabled
        {
            get => _isStartButtonVisibleAndEnabled;
            set => SetProperty(ref _isStartButtonVisibleAndEnabled, value);
        }

        public bool IsRealTimeInputEnabled
        {
            get => _isRealTimeInputEnabled;
            set
            {
                // ToggleRealTime is called on every assignment, even when the value is unchanged,
                // and before the field is stored; OnViewExecutorChange therefore assigns only on a
                // real difference.
                ViewExecutorModule.ToggleRealTime(value);
                SetProperty(ref _isRealTimeInputEnabled, value);
            }
        }

        public string SelectedSignalX
        {
            get => _selectedSignalX;
            set
            {
                // The executor hears only about real changes, so when the model echoes back the
                // current selection, SelectionChanged is not called a second time.
                if (_selectedSignalX != value)
                {
                    SetProperty(ref _selectedSignalX, value);
                    ViewExecutorModule.SelectionChanged(value, EAxis.X);
                }
            }
        }

        public string SelectedSignalY
        {
            get => _selectedSignalY;
            set
            {
                // Same guard as the X selection, applied to the Y axis.
                if (_selectedSignalY != value)
                {
                    SetProperty(ref _selectedSignalY, value);
                    ViewExecutorModule.SelectionChanged(value, EAxis.Y);
                }
            }
        }

        public ObservableCollection<CoordinateDto> ArbitraryVectorEditValues
        {
            get => _arbitraryVectorEditValues;
            set
            { 
                SetProperty(ref _arbitraryVectorEditValues, value);

                // Offset of the last shown row, clamped at zero. Example: offset 20 with 10
                // rendered rows gives 29, and with 45 total rows the text reads "20-29 / 44";
                // offset 0 with no rows gives -1, clamped to 0.
                var displayEnd = VectorValuesPageOffset + _arbitraryVectorEditValues.Count - 1;
                displayEnd = displayEnd <= 0 ? 0 : displayEnd;
                // The total is shown as the last zero-based index, clamped so that an empty vector
                // reads 0 rather than -1.
                var numberOfRows = VectorValuesNumberOfRows - 1;
                numberOfRows = numberOfRows < 0 ? 0 : numberOfRows;
                // Uses whatever offset and row count are stored at this moment, which is why
                // OnViewExecutorChange updates those two before assigning this collection.
                PageDescription = $"{VectorValuesPageOffset}-{displayEnd} / {numberOfRows}";
            }
        }

        public bool IsYAxisEnabled
        {
            get => _isYAxisEnabled;
            set => SetProperty(ref _isYAxisEnabled, value);
        }

        public string PageDescription
        {
            get => _pageDescription;
            set => SetProperty(ref _pageDescription, value);
        }

        public Visibility ProgressVisibility
        {
            get => _progressVisibility;
            set => SetProperty(ref _progressVisibility, value);
        }

        public bool ArbitraryVectorEditVisible
        {
            get => _arbitraryVectorEditVisible;
            set
            {
                // Opening the editor makes the executor read the vector values and closing it
                // makes it clear them; the guard keeps repeated assignments of the same value from
                // triggering a new read or clear.
                if (_arbitraryVectorEditVisible != value)
                {
                    SetProperty(ref _arbitraryVectorEditVisible, value);
                    if (value)
                    {
                        ViewExecutorModule.ReadArbitraryVectorValues();
                    }
                    else
                    {
                        ViewExecutorModule.ClearArbitraryVectorValues();
                    } 
                }
            }
        }

        public int VectorValuesRowsPerPage
        {
            get => _vectorValuesRowsPerPage;
            set
            {
                // Always forwards to the executor, even when the value is unchanged, so model
                // echoes are filtered in OnViewExecutorChange.
                SetProperty(ref _vectorValuesRowsPerPage, value);
                ViewExecutorModule.ChangeVectorValuesRowsPerPage(value);
            }
        }

        public ObservableCollection<int> RowsPerPageOptions
        {
            get => _rowsPerPageOptions;
            set => SetProperty(ref _rowsPerPageOptions, value);
        }

        public int VectorValuesPageOffset
        {
            get => _vectorValuesPageOffset;
            set => SetProperty(ref _vectorValuesPageOffset, value);
        }

        public int VectorValuesNumberOfRows
        {
            get => _vectorValuesNumberOfRows;
            set => SetProperty(ref _vectorValuesNumberOfRows, value);
        }

        public ChartValues<ObservablePoint> VectorPoints
        {
            get => _vectorPoints;
            set => SetProperty(ref _vectorPoints, value);
        }

        public bool SaveNotInProgress
        {
            get => _saveNotInProgress;
            set => SetProperty(ref _saveNotInProgress, value);
        }

        /// <summary>
        /// Pairs each widget view model with the part of InputSignalModel it follows, for the base
        /// class. The first entry maps this view model to the whole model, and the others map each
        /// child to the sub-model that PostConstructor attaches.
        /// </summary>
        protected override IList<(Func<InputSignalViewModel, GeneralModuleUi.Mvvm.Module.ViewModel.IWidgetViewModel>, 
            Func<InputSignalModel, GeneralModuleUi.Mvvm.Module.Model.AbstractWidgetModel>)> ViewModelsFunctionEventList =>
            new List<(Func<InputSignalViewModel, GeneralModuleUi.Mvvm.Module.ViewModel.IWidgetViewModel>,
                Func<InputSignalModel, GeneralModuleUi.Mvvm.Module.Model.AbstractWidgetModel>)>
            {
                (a => a, a => a),
                (a => a.InputSignalUsbUartViewModelX, a => a.UsbUartX),
                (a => a.InputSignalUsbUartViewModelY, a => a.UsbUartY),
                (a => a.InputSignalSignalGeneratorViewModelX, a => a.SignalGeneratorX),
                (a => a.InputSignalSignalGeneratorViewModelY, a => a.SignalGeneratorY),
                (a => a.InputSignalArbitraryVectorViewModelX, a => a.ArbitaryVectorModelX),
                (a => a.InputSignalArbitraryVectorViewModelY, a => a.ArbitaryVectorModelY)
            };

        /// <summary>
        /// Order matters here. The children's executors are finished first, then the children
        /// themselves, and only then are the children's models linked into this model;
        /// base.PostConstructor runs last, with the sub-models already in place.
        /// </summary>
        public override void PostConstructor()
        {
            InputSignalUsbUartViewModelX.ViewExecutorPlatform.PostConstructor();
            InputSignalUsbUartViewModelY.ViewExecutorPlatform.PostConstructor();
            InputSignalSignalGeneratorViewModelX.ViewExecutorPlatform.PostConstructor();
            InputSignalSignalGeneratorViewModelY.ViewExecutorPlatform.PostConstructor();
            InputSignalArbitraryVectorViewModelX.ViewExecutorPlatform.PostConstructor();
            InputSignalArbitraryVectorViewModelY.ViewExecutorPlatform.PostConstructor();
            
            InputSignalUsbUartViewModelX.PostConstructor();
            InputSignalUsbUartViewModelY.PostConstructor();
            InputSignalSignalGeneratorViewModelX.PostConstructor();
            InputSignalSignalGeneratorViewModelY.PostConstructor();
            InputSignalArbitraryVectorViewModelX.PostConstructor();
            InputSignalArbitraryVectorViewModelY.PostConstructor();

            // Makes this model reference the children's own model objects, so the sub-models named
            // in ViewModelsFunctionEventList are the ones the children update.
            ViewExecutorModule.Model.UsbUartX = InputSignalUsbUartViewModelX.ViewExecutorModule.Model;
            ViewExecutorModule.Model.UsbUartY = InputSignalUsbUartViewModelY.ViewExecutorModule.Model;
            ViewExecutorModule.Model.SignalGeneratorX = InputSignalSignalGeneratorViewModelX.ViewExecutorModule.Model;
            ViewExecutorModule.Model.SignalGeneratorY = InputSignalSignalGeneratorViewModelY.ViewExecutorModule.Model;
            ViewExecutorModule.Model.ArbitaryVectorModelX = InputSignalArbitraryVectorViewModelX.ViewExecutorModule.Model;
            ViewExecutorModule.Model.ArbitaryVectorModelY = InputSignalArbitraryVectorViewModelY.ViewExecutorModule.Model;

            base.PostConstructor();
        }

        public override void PostRegistration()
        {
            // Children are registered before this widget asks the executor to load values from the
            // device.
            InputSignalUsbUartViewModelX.PostRegistration();
            InputSignalUsbUartViewModelY.PostRegistration();
            InputSignalSignalGeneratorViewModelX.PostRegistration();
            InputSignalSignalGeneratorViewModelY.PostRegistration();
            InputSignalArbitraryVectorViewModelX.PostRegistration();
            InputSignalArbitraryVectorViewModelY.PostRegistration();
            ViewExecutorModule.GetValuesFromDevice();

            // Read once here and refreshed again only by shared event code 2.
            IsYAxisEnabled = ViewExecutorModule.IsYChannelEnabled();
        }

        public double VectorMinValue
        {
            get => _vectorMinValue;
            set => SetProperty(ref _vectorMinValue, value);
        }
        
        public double VectorMaxValue
        {
            get => _vectorMaxValue;
            set => SetProperty(ref _vectorMaxValue, value);
        }

        public override void OnViewExecutorChange(InputSignalModel model)
        {
            // A null model leaves every property as it is.
            if (model is null)
            {
                return;
            }

            Signals = model.Signals;
            // These setters notify the executor only on a real change, so copying an unchanged
            // selection sends nothing back.
            SelectedSignalX = model.SelectedSignalX;
            SelectedSignalY = model.SelectedSignalY;
            
            // Guarded so that ToggleRealTime is not sent again on every model update. The start
            // button stays hidden while real-time input is on; it follows the model on every
            // update, also when it echoes a real-time value the user already set.
            if (IsRealTimeInputEnabled != model.IsRealTime)
            {
                IsRealTimeInputEnabled = model.IsRealTime;
            }
            IsStartButtonVisibleAndEnabled = !model.IsRealTime;
            
            if (ProgressVisibility != model.ArbitraryVectorValuesEdit.ProgressVisibility)
            {
                ProgressVisibility = model.ArbitraryVectorValuesEdit.ProgressVisibility;
            }

            // This guard matters more than the others, because the setter starts a read or a clear
            // of the vector values.
            if (ArbitraryVectorEditVisible != model.ArbitraryVectorValuesEdit.ArbitraryVectorEditVisible)
            {
                ArbitraryVectorEditVisible = model.ArbitraryVectorValuesEdit.ArbitraryVectorEditVisible;
            }
            
            // Bounds are recomputed only when the points object changes, and they span the X and Y
            // coordinates together. Example: points (0, 5) and (3, -2) give min -2 and max 5; an
            // empty list falls back to the MrE2Constants limits.
            if (!Equals(VectorPoints, model.ArbitraryVectorValuesEdit.VectorPoints))
            {
                VectorPoints = model.ArbitraryVectorValuesEdit.VectorPoints;
                VectorMinValue = model.ArbitraryVectorValuesEdit.VectorPoints.Count == 0 ? MrE2Constants.MinVectorValue :
                    Math.Min(model.ArbitraryVectorValuesEdit.VectorPoints.Select(point => point.X).Min(),
                        model.ArbitraryVectorValuesEdit.VectorPoints.Select(point => point.Y).Min());
                VectorMaxValue = model.ArbitraryVectorValuesEdit.VectorPoints.Count == 0 ? MrE2Constants.MaxVectorValue :
                    Math.Max(model.ArbitraryVectorValuesEdit.VectorPoints.Select(point => point.X).Max(),
                        model.ArbitraryVectorValuesEdit.VectorPoints.Select(point => point.Y).Max());
            }

            // Offset and row count are copied before ArbitraryVectorEditValues, whose setter
            // builds PageDescription from them.
            if (VectorValuesPageOffset != model.ArbitraryVectorValuesEdit.VectorValuesPageOffset)
            {
                VectorValuesPageOffset = model.ArbitraryVectorValuesEdit.VectorValuesPageOffset;
            }

            if (VectorValuesRowsPerPage != model.ArbitraryVectorValuesEdit.VectorValuesRowsPerPage)
            {
                // The setter forwards to the executor, so it is assigned only when the model holds
                // a different page size.
                VectorValuesRowsPerPage = model.ArbitraryVectorValuesEdit.VectorValuesRowsPerPage;
            }

            if (VectorValuesNumberOfRows != model.ArbitraryVectorValuesEdit.NumberOfRows)
            {
                VectorValuesNumberOfRows = model.ArbitraryVectorValuesEdit.NumberOfRows;
            }

            // Compares collection references, so only a new collection instance causes
            // reassignment and a page description rebuild; edits inside the same instance do not.
            if(ArbitraryVectorEditValues != model.ArbitraryVectorValuesEdit.RenderedAxisCoordinates)
            {
                ArbitraryVectorEditValues = model.ArbitraryVectorValuesEdit.RenderedAxisCoordinates;
            }

            if (SaveNotInProgress != model.ArbitraryVectorValuesEdit.SaveNotInProgress)
            {
                SaveNotInProgress = model.ArbitraryVectorValuesEdit.SaveNotInProgress;
            }
        }

        protected override void ElectronicSharedEventInvoked(GeneralModuleUi.Dto.WidgetId widgetId, long eventCode)
        {
            // Only shared event code 2 is handled; every other code is ignored.
            switch (eventCode)
            {
                case 2:
                    // Closing the editor through the property also makes the executor clear the
                    // vector values, and the Y axis state is read again right after.
                    ArbitraryVectorEditVisible = false;
                    IsYAxisEnabled = ViewExecutorModule.IsYChannelEnabled();
                    break;
            }
        }
    }
}
