/*
 * Redux action carrying the ElectronicItemState to be disconnected.
 */
using EvmeVo.Dtos;

namespace BelnoVia.Redux.Actions;

public class DisconnectElectronicAction : global::Redux.IAction
{
    public ElectronicItemState Electronic { get; set; }

    public DisconnectElectronicAction(ElectronicItemState electronic)
    {
        Electronic = electronic;
    }
}
