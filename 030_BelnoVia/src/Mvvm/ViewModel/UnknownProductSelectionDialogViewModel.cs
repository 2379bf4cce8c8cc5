/*
 * Dialog for choosing a type for an unrecognized product. AvailableTypes starts empty and is
 * filled from outside, and SelectedType is bound with notification. Save stores the current
 * selection as Result and closes the window passed as the command parameter. Cancel clears Result
 * and closes.
 */
using GeneralModuleUi.Mvvm;
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Mvvm.Models;
using BelnoVia.Mvvm.ViewExecutors;
using BelnoVia.Redux.State;
using BelnoVia.Resources.Localization;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace BelnoVia.Mvvm.ViewModel
{
    public class UnknownProductSelectionDialogViewModel : AbstractDialogViewModel<IDialogInputViewExecutor, DialogInputModel, ReduxState>, IReturnValueDialog<string>
    {
        private string _selectedType;
        private string _result;

        /// <summary>
        /// These two are plain properties without notification, so they must be set before the view
        /// binds for their values to appear.
        /// </summary>
        public string ProductSerialNumber { get; set; }
        public string Description { get; set; }
        public string ConfirmationButton { get; }
        public string CancelButtonText { get; }
        public ObservableCollection<string> AvailableTypes { get; }
        public string SelectedType
        {
            get => _selectedType;
            set => SetProperty(ref _selectedType, value);
        }
        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }

        public UnknownProductSelectionDialogViewModel() : base()
        {
            AvailableTypes = new ObservableCollection<string>();
            SaveCommand = new RelayDialogCommand(parameter => CloseDialogWithResult(parameter as System.Windows.Window));

            CancelCommand = new RelayDialogCommand(parameter => CloseDialogWithoutResult(parameter as System.Windows.Window));

            ConfirmationButton = Localization.Save;
            CancelButtonText = Localization.Cancel;
        }

        public void CloseDialogWithoutResult(System.Windows.Window dialog)
        {
            _result = null;
            CloseDialog(dialog);
        }

        public void CloseDialogWithResult(System.Windows.Window dialog)
        {
            // No check is made here, so Result is null when Save is chosen with nothing selected.
            _result = SelectedType;
            CloseDialog(dialog);
        }

        protected override void OnViewExecutorChange(DialogInputModel model)
        {

        }

        /// <summary>
        /// A fixed English text, not taken from Localization like the button labels.
        /// </summary>
        public override string Title => "Unknown Device Configuration";

        public string Result => _result;
    }
}
