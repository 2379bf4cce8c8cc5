/*
 * View executor for the port-not-responding dialog; it relies on the shared base and reports null
 * as its related part of the Redux state.
 */
using BelnoVia.Mvvm.Models;
using BelnoVia.Redux.Selectors;
using BelnoVia.Redux.State;
using GeneralModuleUi.Mvvm.Platform;

namespace BelnoVia.Mvvm.ViewExecutors
{
    public class PortNotRespondingViewExecutor : AbstractViewExecutor<IPortNotRespondingSelector, PortNotRespondingModel, ReduxState>, IPortNotRespondingViewExecutor
    {
        protected override object GetRelatedTreeParts(ReduxState state)
        {
            return null;
        }
    }
}
