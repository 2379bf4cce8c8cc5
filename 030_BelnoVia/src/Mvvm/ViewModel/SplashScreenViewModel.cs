/*
 * Drives the splash window. It exposes one command that forwards a shadow toggle to the view
 * executor and one that cancels the window by setting its dialog result to false. Model updates
 * are ignored.
 */
using System.Windows;
using System.Windows.Input;
using GeneralModuleUi.Mvvm;
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Mvvm.Models;
using BelnoVia.Mvvm.ViewExecutors;
using BelnoVia.Redux.State;
using Prism.Commands;
using Button = GeneralModuleUi.Mvvm.Button;

namespace BelnoVia.Mvvm.ViewModel;

public class SplashScreenViewModel : AbstractWindowViewModel<ISplashScreenViewExecutor, SplashScreenModel, ReduxState>
{
    public ICommand ToggleCommand { get; set; }
    
    public ICommand CancelCommand { get; set; }

    public SplashScreenViewModel()
    {
        ToggleCommand = new DelegateCommand(OnToggleClick);
        // The command parameter is expected to be the splash Window; any other parameter becomes
        // null and is ignored.
        CancelCommand = new RelayDialogCommand(parameter => { CancelSplashWindow(parameter as Window); });
    }

    private void CancelSplashWindow(Window? dialog)
    {
        // Locks on the window and checks DialogResult first, so an existing result is never
        // overwritten. Setting DialogResult on a window shown as a WPF dialog closes it.
        if (dialog is not null)
            lock (dialog)
            {
                if (!dialog.DialogResult.HasValue)
                    dialog.DialogResult = false;
            }
    }
    protected override void OnViewExecutorChange(SplashScreenModel? model)
    {
        
    }

    private void OnToggleClick() => ViewExecutor.ToggleShadow();

}
