using System.Threading.Tasks;
using BelnoVia.Mvvm.ViewModel;
using EvmeVo.Dtos;

namespace BelnoVia.Services
{
    /// <summary>
    /// Removes an electronic from the store and optionally its widgets.
    /// </summary>
    public interface IElectronicDisconnectHandler
    {
        /// <summary>
        /// Handles electronic disconnect. Closes port and removes electronic from store. Optionally closes opened widgets.
        /// This method can (but doesn't need to) close the port.
        /// </summary>
        /// <param name="electronic">Electronic to be disconnected</param>
        /// <param name="removeWidgets">true if will also remove widgets of given electronic</param>
        Task DisconnectElectronic(ElectronicItemState electronic, bool removeWidgets);
    }
}
