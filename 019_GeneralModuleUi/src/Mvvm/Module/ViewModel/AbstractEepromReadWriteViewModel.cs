/*
 * Binds an EEPROM read/write widget to its model. User commands are forwarded to the view
 * executor, which does the reading, writing, row editing and paging. Model updates come back
 * through OnViewExecutorChange, which copies each field into a bindable property only when it
 * differs, so a change notification fires once per real change. The EEPROM rows are shown one page
 * at a time. The page label is rebuilt whenever the row collection is replaced, using the page
 * offset and the total row count, so those two must be current before the collection is assigned.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;

using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using Prism.Commands;
using static LorsaLix.LorsaLixConstants;

namespace GeneralModuleUi.Mvvm.Module.ViewModel
{
    /// <summary>
    /// Subclasses pass their own type as TViewModel. The executor must support EEPROM operations
    /// for the same TModel that OnViewExecutorChange receives.
    /// </summary>
    public abstract class AbstractEepromReadWriteViewModel<TViewExecutor, TModel, TViewModel> : AbstractWidgetViewModel<TViewExecutor, TModel, TViewModel> where TViewExecutor : IGeneralEepromReadWriteViewExecutor<TModel> where TModel : AbstractEepromReadWriteModel where TViewModel : AbstractWidgetViewModel<TViewExecutor, TModel, TViewModel>
    {
        private bool _isRawRepresentation = false;

        private bool _isSettingsVisible = false;

        private bool _isSettingsesHidden = false;

        private int _startIndex = 0;

        private int _numberOfRows = 10;

        private ObservableCollection<EepromDataRow> _eepromData = new ObservableCollection<EepromDataRow>();

        private ObservableCollection<int> _rowsPerPageOptions = new ObservableCollection<int> {
            10,
            20,
            50
        };

        /// <summary>
        /// Left at the enum default, Visible, so the progress indicator shows until the model first
        /// reports IsRwFinished as true.
        /// </summary>
        private System.Windows.Visibility _progressVisibility;

        private bool _isRwFinished = false;

        private int _eepromDataPageOffset = 0;

        private int _eepromDataNumberOfRows = 0;

        private int _eepromDataRowsPerPage = 0;

        private string _pageDescription;
        
        private double _progress = 0;
        
        private bool _isCrcUpdate = true;

        private bool _isDoNotTurnOffMessageCollapsed = false;

        /// <summary>
        /// Starts Collapsed, unlike _progressVisibility, and stays so until the model reports the
        /// do-not-turn-off message as not collapsed.
        /// </summary>
        private System.Windows.Visibility _doNotPowerOffVisibility = System.Windows.Visibility.Collapsed;

        public AbstractEepromReadWriteViewModel()
        {
            ReadEepromCommand = new DelegateCommand(() => ViewExecutorModule.ReadEeprom(_startIndex, _numberOfRows));
            // The lambda reads _isCrcUpdate, which is true by default, when the command executes,
            // not when it is constructed.
            WriteEepromCommand = new DelegateCommand(() => ViewExecutorModule.WriteEeprom(_isCrcUpdate));
            DeleteRowsCommand = new DelegateCommand<object>(DeleteRows);
            InsertRowCommand = new DelegateCommand<object>(InsertRow);
            // Adding a row passes null, the same value InsertRow sends when it is given an empty
            // list.
            AddRowCommand = new DelegateCommand(() => ViewExecutorModule.InsertRow(null));
            ToggleSettingsCommand = new DelegateCommand(() => ViewExecutorModule.ToggleSettingsVisible());
            NextPageCommand = new DelegateCommand(() => ViewExecutorModule.EepromDataNextPage());
            PreviousPageCommand = new DelegateCommand(() => ViewExecutorModule.EepromDataPreviousPage());
            StartIndex = 0;
        }
        
        /// <summary>
        /// Expects the parameter to be an IList whose items are all EepromDataRow; a non-list, or a
        /// list holding other types, throws on the cast.
        /// </summary>
        protected void DeleteRows(object rowsToDelete)
        {
            IList rows = (IList)rowsToDelete;
            List<EepromDataRow> eepromDataRows = rows.Cast<EepromDataRow>().ToList();
            ViewExecutorModule.DeleteRows(eepromDataRows);
        }

        /// <summary>
        /// Only the last row of the given list is used as the insertion anchor; with an empty list
        /// it sends null.
        /// </summary>
        protected void InsertRow(object rowsToDelete)
        {
            IList rows = (IList)rowsToDelete;
            List<EepromDataRow> eepromDataRows = rows.Cast<EepromDataRow>().ToList();
            ViewExecutorModule.InsertRow(eepromDataRows.Count == 0 ? null : eepromDataRows.Last());
        }

        public bool IsRawRepresentation { get => _isRawRepresentation; set => SetProperty(ref _isRawRepresentation, value); }

        public ICommand ReadEepromCommand { get; set; }

        public ICommand WriteEepromCommand { get; set; }

        public ICommand DeleteRowsCommand { get; set; }

        public ICommand InsertRowCommand { get; set; }

        public ICommand AddRowCommand { get; set; }

        public ICommand ToggleSettingsCommand { get; set; }

        public ICommand NextPageCommand { get; set; }

        public ICommand PreviousPageCommand { get; set; }

        public ObservableCollection<EepromDataRow> EepromData
        {
            get { return _eepromData; }
            set {
                SetProperty(ref _eepromData, value);
                // Worked example: offset 20, 10 rows on the page and 95 rows in total gives "20-29
                // / 94". Indices are zero-based, so the last index and the total are both shown
                // minus one and clamped at 0.
                int lastDataIndex = EepromDataPageOffset + _eepromData.Count - 1;
                lastDataIndex = lastDataIndex <= 0 ? 0 : lastDataIndex;
                // With no rows at all, both parts clamp to 0, giving "0-0 / 0" at offset 0.
                int numberOfRows = EepromDataNumberOfRows - 1;
                numberOfRows = numberOfRows < 0 ? 0 : numberOfRows;
                PageDescription = $"{EepromDataPageOffset}-{lastDataIndex} / {numberOfRows}";
            }
        }

        public bool IsCrcUpdate { get => _isCrcUpdate; set => SetProperty(ref _isCrcUpdate, value); }

        public string PageDescription {
            get {
                return _pageDescription;
            }
            set => SetProperty(ref _pageDescription, value);
        }

        public System.Windows.Visibility ProgressVisibility {
            get {
                return _progressVisibility;
            }
            set => SetProperty(ref _progressVisibility, value);
        }

        public System.Windows.Visibility DoNotPowerOffVisibility
        {
            get
            {
                return _doNotPowerOffVisibility;
            }
            set => SetProperty(ref _doNotPowerOffVisibility, value);
        }

        public bool IsSettingVisible {
            get {
                return _isSettingsVisible;
            }
            set => SetProperty(ref _isSettingsVisible, value);
        }

        public bool IsSettingsHidden {
            get {
                return _isSettingsesHidden;
            }
            set => SetProperty(ref _isSettingsesHidden, value);
        }

        public int StartIndex {
            get {
                return _startIndex;
            }
            set => SetProperty(ref _startIndex, value);
        }

        public int NumberOfRows {
            get {
                return _numberOfRows;
            }
            set => SetProperty(ref _numberOfRows, value);
        }

        public bool IsRwFinished {
            get {
                return _isRwFinished;
            }
            set => SetProperty(ref _isRwFinished, value);
        }

        public bool IsDoNotTurnOffMessageCollapsed
        {
            get
            {
                return _isDoNotTurnOffMessageCollapsed;
            }
            set => SetProperty(ref _isDoNotTurnOffMessageCollapsed, value);
        }

        public double Progress {
            get {
                return _progress;
            }
            set => SetProperty(ref _progress, value);
        }

        public ObservableCollection<int> RowsPerPageOptions { get => _rowsPerPageOptions; set => SetProperty(ref _rowsPerPageOptions, value); }

        public int EepromDataPageOffset {
            get {
                return _eepromDataPageOffset;
            }
            set => SetProperty(ref _eepromDataPageOffset, value);
        }

        public int EepromDataNumberOfRows {
            get {
                return _eepromDataNumberOfRows;
            }
            set => SetProperty(ref _eepromDataNumberOfRows, value);
        }

        public int EepromDataRowsPerPage {
            get {
                return _eepromDataRowsPerPage;
            }
            set {
                SetProperty(ref _eepromDataRowsPerPage, value);
                // The executor is called on every assignment, even when SetProperty saw no change.
                // OnViewExecutorChange only assigns when the model's value differs, so the model
                // echoing the same value back does not call the executor again.
                ViewExecutorModule.ChangeVectorValuesRowsPerPage(_eepromDataRowsPerPage);
            }
        }

        /// <summary>
        /// Loads the first page once registration is done, using StartIndex 0 and NumberOfRows 10
        /// unless the view has changed them.
        /// </summary>
        public override void PostRegistration() => ViewExecutorModule.ReadEeprom(StartIndex, NumberOfRows);

        public override void OnViewExecutorChange(TModel model)
        {
            if (IsSettingVisible != model.IsSettingVisible)
            {
                IsSettingVisible = model.IsSettingVisible;
            }

            // Keeps IsSettingsHidden the inverse of the model's IsSettingVisible; it is only
            // rewritten when the two currently agree.
            if (IsSettingsHidden == model.IsSettingVisible)
            {
                IsSettingsHidden = !model.IsSettingVisible;
            }

            if (IsRwFinished != model.IsRwFinished)
            {
                IsRwFinished = model.IsRwFinished;
                // The progress indicator is visible exactly while a read or write is unfinished,
                // and it is only recomputed when IsRwFinished changes.
                ProgressVisibility = IsRwFinished ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
            }

            // The offset, page size and total count are copied before EepromData because the
            // EepromData setter builds PageDescription from EepromDataPageOffset and
            // EepromDataNumberOfRows.
            if (EepromDataPageOffset != model.EepromDataPageOffset)
            {
                EepromDataPageOffset = model.EepromDataPageOffset;
            }

            if (EepromDataRowsPerPage != model.EepromDataRowsPerPage)
            {
                EepromDataRowsPerPage = model.EepromDataRowsPerPage;
            }

            if (EepromDataNumberOfRows != model.EepromDataNumberOfRows)
            {
                EepromDataNumberOfRows = model.EepromDataNumberOfRows;
            }

            // This is a reference comparison. If only the offset or total changes while the model
            // keeps the same collection instance, PageDescription is not rebuilt here.
            if (EepromData != model.RenderedEepromData)
            {
                EepromData = model.RenderedEepromData;
            }

            // Progress is only reassigned when DoubleEquals, given tolerance 0.0001, reports a
            // difference, so tiny floating-point changes raise no property change.
            if (!DoubleEquals(Progress, model.Progress, 0.0001))
            {
                Progress = model.Progress;
            }

            if (IsDoNotTurnOffMessageCollapsed != model.IsDoNotTurnOffMessageCollapsed)
            {
                IsDoNotTurnOffMessageCollapsed = model.IsDoNotTurnOffMessageCollapsed;
                // The do-not-power-off message is shown exactly when the model says it is not
                // collapsed.
                DoNotPowerOffVisibility = IsDoNotTurnOffMessageCollapsed ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
            }
        }
    }
}
