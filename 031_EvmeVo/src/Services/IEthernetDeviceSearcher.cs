/*
 * Declares an asynchronous search that yields a list of Ethernet device details.
 */
using EvmeVo.Dtos;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace EvmeVo.Services
{
    public interface IEthernetDeviceSearcher
    {
        Task<List<EthernetDeviceDetailDto>> SearchDevices();
    }
}
