/*
 * Opens a view model in a modal DialogWindow owned by the main window; the generic overload reads
 * a typed result back from the data context after the dialog closes.
 */
using GeneralModuleUi.Mvvm;
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Mvvm.Views;

namespace BelnoVia.Services
{
    public class DialogService : IDialogService
    {
        public TReturnValue OpenDialogFromTemplate<TReturnValue>(IWindowViewModel viewModel)
        {
            var dialog = ShowDialog(viewModel);

            // If the view model does not implement IReturnValueDialog of the requested type, the
            // caller gets default, such as null or 0.
            if (dialog.DataContext is IReturnValueDialog<TReturnValue> returnValueDialog)
            {
                return returnValueDialog.Result;
            }

            return default; // Return the default value for the specified type
        }

        public void OpenDialogFromTemplate(IWindowViewModel viewModel)
        {
            ShowDialog(viewModel);
        }

        private static DialogWindow ShowDialog(IWindowViewModel viewModel)
        {
            var dialog = new DialogWindow{ DataContext = viewModel, Owner = System.Windows.Application.Current.MainWindow };
            // Called before ShowDialog, which blocks until the window closes.
            viewModel.OnDialogOpen();
            dialog.ShowDialog();
            return dialog;
        }
    }
}
