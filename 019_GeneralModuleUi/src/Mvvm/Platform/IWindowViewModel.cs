/*
 * Window view model contract with a single OnDialogOpen hook.
 */
namespace GeneralModuleUi.Mvvm.Platform;

public interface IWindowViewModel
{
    void OnDialogOpen();
}
