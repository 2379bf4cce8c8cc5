/*
 * Toggles window opacity: a value within 0.0001 of 1 becomes 0.5, and any other value, not just
 * 0.5, becomes 1.
 */
using BelnoVia.Redux.Actions;
using BelnoVia.Redux.State;
using GeneralModuleUi.Redux;
using LorsaLix;

namespace BelnoVia.Redux.Reducers.Window
{
    public class ToggleShadowWindowReducer : AbstractReducer<ReduxState, ToggleShadowWindowAction>
    {
        protected override ReduxState ExecuteReducer(ReduxState state, ToggleShadowWindowAction action)
        {
            var copiedState = state.Copy();

            copiedState.AppWindow = copiedState.AppWindow.Copy();
            copiedState.AppWindow.WindowOpacity =
                LorsaLixConstants.DoubleEquals(copiedState.AppWindow.WindowOpacity, 1d, 0.0001) ? 0.5 : 1;

            return copiedState;
        }
    }

}
