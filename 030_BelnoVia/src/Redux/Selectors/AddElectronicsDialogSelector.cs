using BelnoVia.Mvvm.Models;
using BelnoVia.Redux.State;

namespace BelnoVia.Redux.Selectors;

/// <summary>
/// Represents a selector class that extends the <see cref="AbstractSelector"/> class and implements the
/// <see cref="IAddElectronicsDialogSelector"/> interface. This class is responsible for selecting a list of
/// dialog add electronics information.
/// </summary>
public class AddElectronicsDialogSelector : AbstractSelector, IAddElectronicsDialogSelector
{
    /// <summary>
    /// Copies both search result lists and their finished flags from DialogState, so the dialog can
    /// show partial results while a search is still running.
    /// </summary>
    public AddElectronicsDialogModel SelectModel(ReduxState state)
    {
        return new AddElectronicsDialogModel(state.DialogState.EthernetDevices, state.DialogState.IsSearchFinished, state.DialogState.Setups, state.DialogState.ComPorts, state.DialogState.IsComportSearchFinished);
    }
}
