/*
 * Declares an asynchronous setup search over port and Ethernet device lists plus a long setup
 * number.
 */
using EvmeVo.Dtos;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EvmeVo.Services
{
    public interface ISetupSearcher
    {
        Task<List<SetupDetailDto>> GetSetups(List<DeviceDetailDto> comportDevices, List<EthernetDeviceDetailDto> ethernetDevices, long availableSetupNumber);
    }
}
