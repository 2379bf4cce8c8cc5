/*
 * Contract for a detail object that carries one readable and writable electronic item state.
 */
using LorsaLix.Dtos;

namespace EvmeVo.Dtos
{
    public interface IConnectionInterfaceDeviceDetail
    {
        ElectronicItemState ElectronicItem { get; set; }
    }
}
