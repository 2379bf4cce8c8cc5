using LorsaLix.Dtos;
using System.Collections.Generic;

namespace BelnoVia.Services
{
    public interface IDeviceErrorResolverService
    {
        /// <summary>
        /// Resolves device error flags of a specific type
        /// </summary>
        /// <param name="electronicType">Type of device to get errors used by it</param>
        /// <returns>Returns list containing error flags</returns>
        IList<IDeviceError> ResolveDeviceErrors(ElectronicType electronicType);
    }
}
