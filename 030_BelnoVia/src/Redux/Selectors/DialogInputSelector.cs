using BelnoVia.Mvvm.Models;
using BelnoVia.Redux.State;

namespace BelnoVia.Redux.Selectors;

/// <summary>
/// Represents a selector class that extends the <see cref="AbstractSelector"/> class and implements the
/// <see cref="IDialogInputSelector"/> interface. This class is responsible for selecting a list of
/// dialog about information.
/// </summary>
public class DialogInputSelector : AbstractSelector, IDialogInputSelector
{
    /// <summary>
    /// Ignores the state and returns a new model on each call.
    /// </summary>
    public DialogInputModel SelectModel(ReduxState state)
    {
        return new DialogInputModel();
    }
}
