using GeneralModuleUi.Mvvm.Platform;

namespace BelnoVia.Services
{
    public interface IDialogService
    {
        /// <summary>
        /// Opens window from template
        /// </summary>
        /// <param name="viewModel">An instance of ViewModel used as the data context for the window</param>
        TReturnValue OpenDialogFromTemplate<TReturnValue>(IWindowViewModel viewModel);
        
        /// <summary>
        /// Opens window from template
        /// </summary>
        /// <param name="viewModel">An instance of ViewModel used as the data context for the window</param>
        void OpenDialogFromTemplate(IWindowViewModel viewModel);
    }
}
