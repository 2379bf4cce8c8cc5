/*
 * A text-input dialog that returns a string. The window arrives as the command parameter. Yes
 * validates the bound Name and, when it is non-empty, stores it as Result and closes the window.
 * No clears Result and closes. An empty name keeps the dialog open and shows a localized error
 * instead, so Result stays null unless a valid confirmation took place.
 */
using GeneralModuleUi.Mvvm;
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Mvvm.Models;
using BelnoVia.Mvvm.ViewExecutors;
using BelnoVia.Redux.State;
using BelnoVia.Resources.Localization;
using System.Windows.Input;

namespace BelnoVia.Mvvm.ViewModel
{
    public class DialogInputViewModel : AbstractDialogViewModel<IDialogInputViewExecutor, DialogInputModel, ReduxState>, IReturnValueDialog<string>
    {
        private string _result;
        public string Name { get; set; }

        public string Text { get; set; }
        public string ErrorMessage {  get; set; }

        public override string Title { get; }
        public string ConfirmationButton { get; set; }
        public string CancelButton { get; set; }
        public string Result => _result;
        public ICommand YesCommand { get; set; }
        public ICommand NoCommand { get; set; }
        /// <summary>
        /// Short form that labels the buttons with the localized Save and Cancel texts.
        /// </summary>
        public DialogInputViewModel(string name, string header, string text) : this(name, header, text, Localization.Save, Localization.Cancel)
        {
        }

        public DialogInputViewModel(string name, string header, string text, string confirmationButton, string cancelButton) : base()
        {
            // Name is read when the command runs, not when it is built, so it carries whatever the
            // user typed into the bound field.
            YesCommand = new RelayDialogCommand(parameter => CloseDialogWithResult(parameter as System.Windows.Window, Name));
            NoCommand = new RelayDialogCommand(parameter => CloseDialogWithoutResult(parameter as System.Windows.Window));
            Name = name;
            Title = header;
            Text = text;
            ConfirmationButton = confirmationButton;
            CancelButton = cancelButton;
            ErrorMessage = string.Empty;
        }

        public void CloseDialogWithoutResult(System.Windows.Window dialog)
        {
            _result = null;
            CloseDialog(dialog);
        }

        public void CloseDialogWithResult(System.Windows.Window dialog, string name)
        {
            // On a validation failure the method returns before _result is written, so the window
            // stays open and any earlier Result is kept.
            if (DisplayErrorMessage(name)) return;
            _result = name;
            CloseDialog(dialog);
        }

        /// <summary>
        /// Returns true when the name is rejected. Only the exact empty string is rejected, so a
        /// whitespace-only name passes.
        /// </summary>
        private bool DisplayErrorMessage(string name)
        {
            ErrorMessage = string.Empty;
            if (name.Equals(string.Empty))
            {
                ErrorMessage = Localization.CannotBeEmpty + "!";
                RaisePropertyChanged(nameof(ErrorMessage));
                return true;
            }

            return false;
        }

        protected override void OnViewExecutorChange(DialogInputModel model)
        {
        }
    }
}
