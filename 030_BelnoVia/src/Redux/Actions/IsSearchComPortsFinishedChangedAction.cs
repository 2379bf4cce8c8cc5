/*
 * Redux action that SearchComportsStartedReducer copies into DialogState.IsComportSearchFinished.
 */
namespace BelnoVia.Redux.Actions;

public class IsSearchComPortsFinishedChangedAction : global::Redux.IAction
{
    public IsSearchComPortsFinishedChangedAction(bool isSearchFinished)
    {
        IsSearchFinished = isSearchFinished;
    }

    public bool IsSearchFinished { get; set; }
}
