using System;
using System.Windows.Input;

namespace GeneralModuleUi.Mvvm
{
    /// <summary>
    /// Command whose Execute passes its parameter through, so a dialog view can bind the window
    /// itself as CommandParameter.
    /// </summary>
    public class RelayDialogCommand : ICommand
    {
        private readonly Action<object> _execute;

        private readonly Func<bool> _canExecute;

        /// <param name="execute">Metod koji treba da se izvršava pozivom Execute metode.</param>
        public RelayDialogCommand(Action<object> execute)
            : this(execute, null)
        {
        }

        /// <summary>
        /// Kreira se komanda.
        /// </summary>
        /// <param name="execute">Metod koji treba da se izvršava pozivom Execute metode.</param>
        /// <param name="canExecute">Funkcija koja proverava da li se Execute metoda može izvršiti.</param>
        public RelayDialogCommand(Action<object> execute, Func<bool> canExecute)
        {
            // A null action is rejected here rather than at the first Execute.
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            // With no predicate the command is always executable.
            return _canExecute == null || _canExecute();
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        /// <summary>
        /// Nothing raises this automatically; callers must call it when the predicate's inputs
        /// change.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(
               this, EventArgs.Empty);
        }
    }
}
