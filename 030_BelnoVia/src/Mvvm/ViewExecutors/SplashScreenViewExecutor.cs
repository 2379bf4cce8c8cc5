/*
 * Splash screen executor: it dispatches a ToggleShadowWindowAction on request and names
 * state.AppWindow as its related part of the state tree.
 */
using GeneralModuleUi.Mvvm.Platform;
using GeneralModuleUi.Redux;
using BelnoVia.Mvvm.Models;
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.Selectors;
using BelnoVia.Redux.State;

namespace BelnoVia.Mvvm.ViewExecutors;

public class SplashScreenViewExecutor : AbstractViewExecutor<ISplashScreenSelector, SplashScreenModel, ReduxState>, ISplashScreenViewExecutor
{
    public void ToggleShadow()
    {
        Dispatch(new ToggleShadowWindowAction());
    }

    protected override object? GetRelatedTreeParts(ReduxState state) => new
    {
        state.AppWindow
    };
}
