/*
 * Reducer producing a new root state from a state and action, exposing an ActionType.
 */
using Redux;
using System;

namespace GeneralModuleUi.Redux;

public interface IReducer<TRootState>
{
    TRootState Execute(TRootState state, IAction action);
    Type ActionType { get; }
}
