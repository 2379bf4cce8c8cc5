using EvmeVo.Dtos;
using LorsaLix.Device;
using LorsaLix.Dtos;

namespace BelnoVia.Services
{
    /// <summary>
    /// Finds the controller that talks to one connected electronic.
    /// </summary>
    public interface IDeviceControllerLookupService
    {
        /// <summary>
        /// Looksup specific device controller for given electronic type and id
        /// </summary>
        /// <param name="electronic">Electronic instance that requires controller</param>
        /// <returns>Instance of controller</returns>
        ISpecificDeviceController GetController(ElectronicItemState electronic);
        
        /// <summary>
        /// Looksup specific device controller for given electronic type and id
        /// </summary>
        /// <param name="electronicType">Type of the electronic</param>
        /// <param name="electronicId">Id of the electronic</param>
        /// <returns>Instance of controller</returns>
        ISpecificDeviceController GetController(ElectronicType electronicType, EntityId electronicId);
    }
}
