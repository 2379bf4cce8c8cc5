/*
 * Widget view model for recovering DfuDevice entries. OnViewExecutorChange mirrors
 * RecoveryWidgetModel into bindable properties, and user actions are forwarded to
 * ViewExecutorModule. LoadDfuDevices is called after registration and again when the widget is
 * reopened. This class sees the resulting devices only when a model arrives in
 * OnViewExecutorChange.
 */
using GeneralModuleUi.Mvvm.Module.ViewModel;
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Dto;
using BelnoVia.Mvvm.Models;
using BelnoVia.Mvvm.ViewExecutors;
using Prism.Commands;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using static BelnoVia.Resources.Localization.Localization;

namespace BelnoVia.Mvvm.ViewModel
{
    public class RecoveryWidgetViewModel : AbstractPlatformWidgetViewModel<IRecoveryWidgetViewExecutor, RecoveryWidgetModel, RecoveryWidgetViewModel>
    {
        private DfuDevice _selectedDfuDevice;

        private bool _recoverEnabled;
        private string _selectedElectronicType;
        /// <summary>
        /// Starts as an empty collection so the first Equals call in OnViewExecutorChange has an
        /// instance to run on.
        /// </summary>
        private ObservableCollection<DfuDevice> _dfuDevices = new();

        public RecoveryWidgetViewModel()
        {
            RecoverDeviceCommand = new DelegateCommand(RecoverDevice);
        }

        public ICommand RecoverDeviceCommand { get; set; }

        public override void OnViewExecutorChange(RecoveryWidgetModel model)
        {
            if (model is null)
            {
                return;
            }

            // ObservableCollection does not override Equals, so this is a reference check. A new
            // collection instance from the model replaces the current one even when both hold the
            // same devices.
            if (!DfuDevices.Equals(model.DfuDevices))
            {
                DfuDevices = model.DfuDevices;
            }

            if (SelectedDfuDevice != model.SelectedDfuDevice)
            {
                SelectedDfuDevice = model.SelectedDfuDevice;
            }

            if (RecoverEnabled != model.RecoverEnabled)
            {
                RecoverEnabled = model.RecoverEnabled;
            }

            // Setting SelectedElectronicType also calls ChangeElectronicType, so a type that comes
            // from the model is passed back to the executor.
            if (SelectedElectronicType != model.ElectronicType)
            {
                SelectedElectronicType = model.ElectronicType;
            }
        }

        public string SelectedElectronicType
        {
            get => _selectedElectronicType;
            set
            {
                // Repeating the check inside the setter stops ChangeElectronicType from running
                // when a binding writes back the value already held.
                if (SelectedElectronicType != value)
                {
                    SetProperty(ref _selectedElectronicType, value);
                    ViewExecutorModule.ChangeElectronicType(value);
                }
            }
        }

        /// <summary>
        /// A new collection is built from GetElectronicTypes on every read. Changes made to the
        /// returned collection are not kept anywhere.
        /// </summary>
        public ObservableCollection<string> ElectronicTypes => new(ViewExecutorModule.GetElectronicTypes());

        public ObservableCollection<DfuDevice> DfuDevices
        {
            get
            {
                return _dfuDevices;
            }
            set
            {
                SetProperty(ref _dfuDevices, value);
            }
        }

        public bool RecoverEnabled
        {
            get
            {
                return _recoverEnabled;
            }
            set
            {
                SetProperty(ref _recoverEnabled, value);
            }
        }

        public override void PostRegistration()
        {
            ViewExecutorModule.LoadDfuDevices();
        }

        public override void PostReopenWidget()
        {
            ViewExecutorModule.LoadDfuDevices();
        }

        public DfuDevice SelectedDfuDevice
        {
            get
            {
                return _selectedDfuDevice;
            }
            set
            {
                SetProperty(ref _selectedDfuDevice, value);
            }
        }

        /// <summary>
        /// Passes the backing field as it is, which is null while no device is selected. No check
        /// is made here.
        /// </summary>
        private void RecoverDevice()
        {
            ViewExecutorModule.RecoverDevice(_selectedDfuDevice);
        }
    }
}
