/*
 * Adapts a typed widget reducer to IWidgetReducer by casting state and action, then passing a
 * clone of the state to ExecuteReducer.
 */
using System;
using GeneralModuleUi.Mvvm.Module.Model;

namespace GeneralModuleUi.Redux;

public abstract class AbstractWidgetReducer<TModel, TSystem, TAction> : IWidgetReducer where TModel : AbstractWidgetModel where TSystem : LorsaLix.Device.IDeviceSystem, new() where TAction : class, global::Redux.IAction 
{
    protected abstract TModel ExecuteReducer(TModel newModel, TAction action);

    public Type ActionType => typeof(TAction);

    /// <summary>
    /// Each read builds a new TSystem, which is why the new() constraint exists.
    /// </summary>
    public long Id => new TSystem().Id;

    public AbstractWidgetModel Execute(AbstractWidgetModel state, global::Redux.IAction action)
    {
        TModel typedState = (state as TModel)!;
        TAction typedAction = (action as TAction)!;
        // A state of another type makes this null, and ExecuteReducer then receives null.
        TModel? newModel = typedState?.Clone() as TModel;
        
        return ExecuteReducer(newModel!, typedAction);
    }
    
    
}
