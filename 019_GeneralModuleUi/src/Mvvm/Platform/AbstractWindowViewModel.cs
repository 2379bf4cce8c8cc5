using System.Windows;
using System.Windows.Input;

namespace GeneralModuleUi.Mvvm.Platform
{
    /// <summary>
    /// Window view model providing a CloseCommand that takes the Window as its parameter.
    /// </summary>
    public abstract class AbstractWindowViewModel<TViewExecutor, TModel, TRootState> : AbstractViewModel<TViewExecutor, TModel, TRootState>, IWindowViewModel where TViewExecutor : IViewExecutor<TModel>
    {
        /// <summary>
        /// Komanda kojom se zatvara dijalog 
        /// </summary>
        public ICommand CloseCommand { get; set; }

        public AbstractWindowViewModel()
        {
            // A parameter that is not a Window becomes null and the close is ignored.
            CloseCommand = new RelayDialogCommand(parameter =>
                                                                            CloseDialog(parameter as Window));
        }

        /// <summary>
        /// Zatvaranje dijaloga 
        /// </summary>
        public void CloseDialog(Window dialog)
        {
            // Setting DialogResult closes a window shown with ShowDialog; a dialog that already
            // has a result is left alone.
            if (dialog != null)
            {
                // Locking the dialog only for this thread to avoid race
                lock (dialog)
                {
                    // Try close only if dialog is currently open
                    if (!dialog.DialogResult.HasValue)
                    {
                        dialog.DialogResult = true;
                    }
                }
            }
        }

        /// <summary>
        /// Hook run when the dialog opens; the base does nothing.
        /// </summary>
        public virtual void OnDialogOpen() { }
    }
}
