using BelnoVia.Mvvm.Models;
using BelnoVia.Redux.State;

namespace BelnoVia.Redux.Selectors;

/// <summary>
/// Represents a selector class that extends the <see cref="AbstractSelector"/> class and implements the
/// <see cref="IDialogDeviceErrorSelector"/> interface. This class is responsible for selecting a list of
/// dialog about information.
/// </summary>
public class DialogDeviceErrorSelector : AbstractSelector, IDialogDeviceErrorSelector
{
    /// <summary>
    /// Ignores the state and returns a new empty model on each call.
    /// </summary>
    public DialogDeviceErrorModel SelectModel(ReduxState state)
    {
        return new DialogDeviceErrorModel();
    }
}
