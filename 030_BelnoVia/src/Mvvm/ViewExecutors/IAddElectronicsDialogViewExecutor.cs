/*
 * Declares the add-electronics dialog's actions: asynchronous searches for COM ports, Ethernet
 * devices and setups, plus calls reporting when a search has finished.
 */
using EvmeVo.Dtos;
using BelnoVia.Mvvm.Models;
using GeneralModuleUi.Mvvm.Platform;
using System.Threading.Tasks;

namespace BelnoVia.Mvvm.ViewExecutors
{
    public interface IAddElectronicsDialogViewExecutor : IViewExecutor<AddElectronicsDialogModel>
    {
        void SearchFinished(bool finished);

        Task SearchComPorts();

        Task SearchEthernetDevices();

        Task SearchSetups();

        void SearchComportFinished(bool finished);
    }
}
