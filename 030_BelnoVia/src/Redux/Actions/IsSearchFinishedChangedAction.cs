/*
 * Redux action that SearchStartedReducer copies into DialogState.IsSearchFinished.
 */
namespace BelnoVia.Redux.Actions;

public class IsSearchFinishedChangedAction : global::Redux.IAction
{
    public IsSearchFinishedChangedAction(bool isSearchFinished)
    {
        IsSearchFinished = isSearchFinished;
    }

    public bool IsSearchFinished { get; set; }
}
