/*
 * Redux action reporting the newly selected ElectronicItemState.
 */
using EvmeVo.Dtos;

namespace BelnoVia.Redux.Actions;

public class ElectronicChangedAction : global::Redux.IAction
{
    public ElectronicItemState SelectedElectronics { get; set; }

    public ElectronicChangedAction(ElectronicItemState selectedElectronics)
    {
        SelectedElectronics = selectedElectronics;
    }
}
