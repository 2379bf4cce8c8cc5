/*
 * Redux action carrying found setups; SearchSetupsReducer stores the list in DialogState.Setups.
 */
using System.Collections.Immutable;
using EvmeVo.Dtos;

namespace BelnoVia.Redux.Actions;

public class SearchSetupsAction : global::Redux.IAction
{
    public SearchSetupsAction(ImmutableList<SetupDetailDto> setups)
    {
        Setups = setups;
    }

    public ImmutableList<SetupDetailDto> Setups { get; set; }
}
