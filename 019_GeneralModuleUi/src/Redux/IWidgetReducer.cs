/*
 * Reducer over an abstract widget model, exposing an action Type and a long Id alongside Execute.
 */
using GeneralModuleUi.Mvvm.Module.Model;
using Redux;
using System;

namespace GeneralModuleUi.Redux;

public interface IWidgetReducer
{
    Type ActionType { get; }
    long Id { get; }
    AbstractWidgetModel Execute(AbstractWidgetModel state, IAction action);
}
