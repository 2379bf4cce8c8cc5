/*
 * View executor for the yes/no decision dialog; it adds nothing to the shared base and reports
 * null as its related part of the Redux state.
 */
using BelnoVia.Mvvm.Models;
using BelnoVia.Redux.Selectors;
using BelnoVia.Redux.State;
using GeneralModuleUi.Mvvm.Platform;

namespace BelnoVia.Mvvm.ViewExecutors
{
    public class DialogDecisionYesNoViewExecutor : AbstractViewExecutor<IDialogDecisionYesNoSelector, DialogDecisionYesNoModel, ReduxState>, IDialogDecisionYesNoViewExecutor
    {
        protected override object GetRelatedTreeParts(ReduxState state)
        {
            return null;
        }
    }
}
