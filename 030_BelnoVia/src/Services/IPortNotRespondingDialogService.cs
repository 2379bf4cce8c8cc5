/*
 * Declares a dialog asking what to do about an unresponsive port; it returns the chosen action.
 */
using EvmeVo.Dtos;
using BelnoVia.Dto;
using BelnoVia.Redux.State;

namespace BelnoVia.Services
{
    public interface IPortNotRespondingDialogService
    {
        EPortUnreachableActions Show(ElectronicItemState devicePort, ElectronicsState electronics);
    }
}
