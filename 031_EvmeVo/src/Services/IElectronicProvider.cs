/*
 * Declares a contract that maps an immutable list of device details to another, and a boolean
 * connection check.
 */
using EvmeVo.Dtos;
using System.Collections.Immutable;

namespace EvmeVo.Services
{
    public interface IElectronicProvider
    {
        ImmutableList<DeviceDetailDto> ProvideElectronics(ImmutableList<DeviceDetailDto> devices);

        bool IsConnected(bool success);
    }
}
