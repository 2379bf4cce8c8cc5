/*
 * Widget view model for firmware updates. OnViewExecutorChange copies UpdateUtilityWidgetModel
 * into bindable properties, and the two commands forward to ViewExecutorModule. The
 * SelectedSupportedElectronic and SelectedDfuDevice setters send a value back to the executor only
 * when SetProperty reports a change. A model value equal to the current one therefore causes no
 * round trip, while a differing one is still passed back. PostRegistration checks driver
 * availability and hands the inherited ElectronicType to the executor.
 */
using GeneralModuleUi.Mvvm.Module.ViewModel;
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Dto;
using BelnoVia.Mvvm.Models;
using BelnoVia.Mvvm.ViewExecutors;
using Prism.Commands;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace BelnoVia.Mvvm.ViewModel
{
    public class UpdateUtilityWidgetViewModel : AbstractPlatformWidgetViewModel<IUpdateUtilityWidgetViewExecutor, UpdateUtilityWidgetModel, UpdateUtilityWidgetViewModel>
    {
        public ICommand UpdateFirmwareCommand { get; set; }
        public ICommand BrowseFilesCommand { get; set; }
        public UpdateUtilityWidgetViewModel()
        {
            UpdateFirmwareCommand = new DelegateCommand(UpdateFirmware);
            // Both DelegateCommands are built without a canExecute delegate, so the commands
            // report that they can always execute.
            BrowseFilesCommand = new DelegateCommand(BrowseFilesAsync);
        }
        public string FilePath
        {
            get => _filePath;
            set => SetProperty(ref _filePath, value);
        }
        public Visibility UpdateInProgressVisibility
        {
            get => _updateInProgressVisibility;
            set => SetProperty(ref _updateInProgressVisibility, value);
        }
        public bool IsUpdateNotInProgress
        {
            get => _isUpdateNotInProgress;
            set => SetProperty(ref _isUpdateNotInProgress, value);
        }

        public override void PostRegistration()
        {
            ViewExecutorModule.CheckDriverAvailable();
            ViewExecutorModule.SetElectronicType(ElectronicType);
        }

        public override void OnViewExecutorChange(UpdateUtilityWidgetModel model)
        {
            if (model is null)
                return;

            // Each list is assigned before its selection, so the view already holds the new items
            // by the time the matching selection changes.
            UpdateSimpleState(model);
            UpdateSupportedDevices(model);
            UpdateSelectedSupportedElectronic(model);
            UpdateDfuDevices(model);
            UpdateSelectedDfuDevice(model);
        }

        private void UpdateSimpleState(UpdateUtilityWidgetModel model)
        {
            IsDfuDirectUpdating = model.IsDfuDirectUpdating;
            FilePath = model.Path;
            IsUpdateNotInProgress = model.IsUpdateNotInProgress;
            // This value is derived from the line above. For example, IsUpdateNotInProgress true
            // gives Hidden, which keeps the layout space, and false gives Visible.
            UpdateInProgressVisibility = IsUpdateNotInProgress ? Visibility.Hidden : Visibility.Visible;
            UpdateWarningMessageVisibility = model.UpdateWarningMessageVisibility;
        }

        private void UpdateSupportedDevices(UpdateUtilityWidgetModel model)
        {
            // SequenceEqual compares contents, so an equal list arriving as a new instance is
            // ignored and the current reference is kept. A null current list is always replaced.
            if (SupportedDevices is null || !SupportedDevices.SequenceEqual(model.SupportedDevices))
            {
                SupportedDevices = model.SupportedDevices;
            }
        }

        private void UpdateSelectedSupportedElectronic(UpdateUtilityWidgetModel model)
        {
            if (SelectedSupportedElectronic != model.SelectedSupportedElectronic)
            {
                SelectedSupportedElectronic = model.SelectedSupportedElectronic;
            }
        }

        private void UpdateDfuDevices(UpdateUtilityWidgetModel model)
        {
            if (DfuDevices is null || !DfuDevices.SequenceEqual(model.DfuDevices))
            {
                DfuDevices = model.DfuDevices;
            }
        }

        private void UpdateSelectedDfuDevice(UpdateUtilityWidgetModel model)
        {
            // The static Equals accepts null on either side and otherwise uses DfuDevice's own
            // Equals.
            if (!Equals(SelectedDfuDevice, model.SelectedDfuDevice))
            {
                SelectedDfuDevice = model.SelectedDfuDevice;
            }
        }

        /// <summary>
        /// List raises no change events, so the view only learns of a new device list when a whole
        /// new list is assigned through this setter.
        /// </summary>
        public List<DfuDevice> DfuDevices
        {
            get => _dfuDevices;
            set => SetProperty(ref _dfuDevices, value);
        }
        public DfuDevice SelectedDfuDevice
        {
            get => _selectedDfuDevice;
            set
            {
                // SetProperty returns true only when the value changed, so assigning the same
                // device again does not call SetSelectedDfuDevice.
                if (SetProperty(ref _selectedDfuDevice, value))
                {
                    ViewExecutorModule.SetSelectedDfuDevice(value);
                }
            }
        }

        private void UpdateFirmware()
        {
            ViewExecutorModule.UpdateFirmware();
        }

        private void BrowseFilesAsync()
        {
            ViewExecutorModule.BrowseFiles();
        }

        public string SelectedSupportedElectronic
        {
            get => _selectedSupportedElectronic;
            set
            {

                // The same rule applies here: SetSelectedElectronic is called only for a value
                // that differs from the stored one.
                if (SetProperty(ref _selectedSupportedElectronic, value))
                {
                    ViewExecutorModule.SetSelectedElectronic(value);
                }
            }
        }

        public List<string> SupportedDevices
        {
            get => _supportedDevices;
            set => SetProperty(ref _supportedDevices, value);
        }

        public bool IsDfuDirectUpdating
        {
            get => _isDfuDirectUpdating;
            set => SetProperty(ref _isDfuDirectUpdating, value);
        }

        public Visibility UpdateWarningMessageVisibility
        {
            get => _updateWarningMessageVisibility;
            set => SetProperty(ref _updateWarningMessageVisibility, value);
        }

        private string _filePath;
        private Visibility _updateInProgressVisibility;
        private bool _isUpdateNotInProgress;
        private Visibility _updateWarningMessageVisibility;
        private bool _isDfuDirectUpdating;
        private string _selectedSupportedElectronic;
        private List<string> _supportedDevices;
        private List<DfuDevice> _dfuDevices;
        private DfuDevice _selectedDfuDevice;
    }
}
