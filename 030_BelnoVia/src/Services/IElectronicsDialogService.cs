using EvmeVo.Dtos;
using LorsaLix.Services;

namespace BelnoVia.Services
{
    public interface IElectronicsDialogService
    {
        /// <summary>
        /// Lets the user pick an electronic to connect to.
        /// </summary>
        public ElectronicSelectionResult SelectElectronic();
        
        /// <summary>
        /// Returns true only when the user confirms the disconnect.
        /// </summary>
        public bool ConfirmDisconnect(ElectronicItemState electronic);

        public void ShowDeviceError(ElectronicItemState electronic);

        /// <summary>
        /// Opens dialog where user is asked to select product type of device. Once he selects it - new controller is created with provided product type,
        /// resulting controller is sent as a response to the request parameter.
        /// </summary>
        /// <param name="electronic">Electronic that was waiting for product type to be selected</param>
        /// <param name="request">Provides information about response to send to unknown product type event</param>
        /// <returns>Selected product type</returns>
        string SelectUnknownProductType(ElectronicItemState electronic, UnknownProductSelectionRequest request);
    }
}
