using EvmeVo.Dtos;

namespace BelnoVia.Services
{
    public interface IElectronicPortChangeHandler
    {
        /// <summary>
        /// Replaces disconnected electronic with electronic that connected with new port.
        /// </summary>
        /// <param name="disconnectedElectronic">Electronic to be disconnected</param>
        /// <param name="connectedElectronic">Electronic that connected with new port</param>
        /// <param name="targetElectronic">Electronic to be connected, should be the same as connectedElectronic, but without controller</param>
        void ReplaceDisconnectedElectronic(ElectronicItemState disconnectedElectronic, ElectronicItemState connectedElectronic, ElectronicItemState targetElectronic);
    }
}
