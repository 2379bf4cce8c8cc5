/*
 * Declares the splash screen's single action, toggling its shadow.
 */
using GeneralModuleUi.Mvvm.Platform;
using BelnoVia.Mvvm.Models;

namespace BelnoVia.Mvvm.ViewExecutors
{
    public interface ISplashScreenViewExecutor : IViewExecutor<SplashScreenModel>
    {
        void ToggleShadow();
    }
}
