/*
 * Adapts a typed reducer to IReducer: Execute casts the untyped action to TAction, throwing
 * InvalidCastException on a mismatch, and ActionType reports TAction.
 */
using System;

namespace GeneralModuleUi.Redux;

public abstract class AbstractReducer<TRootState, TAction> : IReducer<TRootState> where TAction : global::Redux.IAction
{
    protected abstract TRootState ExecuteReducer(TRootState state, TAction action);

    public TRootState Execute(TRootState state, global::Redux.IAction action)
    {
        return ExecuteReducer(state, (TAction)action);
    }

    public Type ActionType => typeof(TAction);
}
