/*
 * Both methods return their input unchanged.
 */
using System.Collections.Immutable;
using EvmeVo.Dtos;

namespace EvmeVo.Services
{
    public class ElectronicProvider : IElectronicProvider
    {
        public ImmutableList<DeviceDetailDto> ProvideElectronics(ImmutableList<DeviceDetailDto> devices)
        {
            return devices;
        }

        public bool IsConnected(bool success)
        {
            return success;
        }
    }
}
