/*
 * Redux action carrying an ElectronicItemState to be added to the state.
 */
using EvmeVo.Dtos;

namespace BelnoVia.Redux.Actions;

public class AddElectronicAction : global::Redux.IAction
{
    public ElectronicItemState Electronics { get; set; }

    public AddElectronicAction(ElectronicItemState electronics)
    {
        Electronics = electronics;
    }
}
