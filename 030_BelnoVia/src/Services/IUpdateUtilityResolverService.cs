using System.Collections.Generic;
using LorsaLix.Dtos;

namespace BelnoVia.Services
{
    /// <summary>
    /// Chooses the update utility that matches the selected electronic.
    /// </summary>
    public interface IUpdateUtilityResolverService
    {
        IList<IUpdateUtility> GetAll();

        List<string> GetAllSupportedDevices();
        
        /// <summary>
        /// Returns supported update utility for the current selected electronic
        /// </summary>
        /// <param name="selectedSupportedElectronic">Selected electronic from the list of the supported ones</param>
        /// <param name="electronicType">Comming from STDFU (if isDfuDirectUpdating true)</param>
        /// <param name="electronicId">Electronic Id</param>
        IUpdateUtility GetSupportedUpdateUtility(bool isDfuDirectUpdating, string selectedSupportedElectronic, ElectronicType electronicType, EntityId electronicId);
    }
}
