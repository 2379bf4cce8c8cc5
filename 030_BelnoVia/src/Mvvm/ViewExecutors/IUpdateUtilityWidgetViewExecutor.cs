/*
 * Declares the firmware update widget's actions: browsing for a file, and choosing the electronic
 * type, supported electronic and DFU device. It also declares checking the driver and running the
 * update.
 */
using LorsaLix.Dtos;
using BelnoVia.Mvvm.Models;
using BelnoVia.Dto;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;

namespace BelnoVia.Mvvm.ViewExecutors
{
    public interface IUpdateUtilityWidgetViewExecutor : IWidgetViewExecutor<UpdateUtilityWidgetModel>
    {
        void UpdateFirmware();

        void BrowseFiles();

        void SetElectronicType(ElectronicType electronicType);

        void SetSelectedElectronic(string value);

        void SetSelectedDfuDevice(DfuDevice value);

        bool CheckDriverAvailable();
    }
}
