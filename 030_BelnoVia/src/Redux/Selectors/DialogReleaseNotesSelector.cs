using BelnoVia.Mvvm.Models;
using BelnoVia.Redux.State;

namespace BelnoVia.Redux.Selectors;

/// <summary>
/// Represents a selector class that extends the <see cref="AbstractSelector"/> class and implements the
/// <see cref="IDialogReleaseNotesSelector"/> interface. This class is responsible for selecting a list of
/// dialog about information.
/// </summary>
public class DialogReleaseNotesSelector : AbstractSelector, IDialogReleaseNotesSelector
{
    /// <summary>
    /// Ignores the state and returns a new empty model on each call.
    /// </summary>
    public DialogReleaseNotesModel SelectModel(ReduxState state)
    {
        return new DialogReleaseNotesModel();
    }
}
