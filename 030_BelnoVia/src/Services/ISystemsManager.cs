using GeneralModuleUi.Device;
using BelnoVia.Systems.UiDeviceSystems;
using LorsaLix.Dtos;
using System.Collections.Generic;

namespace BelnoVia.Services
{
    public interface ISystemsManager
    {
        /// <summary>
        /// Lists systems for an electronic and product type pair.
        /// </summary>
        IList<IUiDeviceSystem> GetAvailableSystemsList(ElectronicType electronicsId, ProductType productId);
        
        /// <summary>
        /// Provides systems UI for each system module per electronic product. This UI is required for sidebar system list (electronic systems).
        /// </summary>
        /// <param name="id">Electronic id</param>
        /// <param name="systemId">System id</param>
        /// <returns>System UI</returns>
        IUiDeviceSystem GetSystemUi(ElectronicType id, long systemId);
        
        /// <summary>
        /// Provides systems UI for each platform system. This UI is required for sidebar platform system list.
        /// </summary>
        /// <param name="systemId">System id</param>
        /// <returns>System UI</returns>
        IUiPlatformSystem GetPlatformSystemUi(long systemId);
    }
}
