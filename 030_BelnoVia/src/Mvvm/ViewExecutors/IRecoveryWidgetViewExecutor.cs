/*
 * Declares the recovery widget's actions: choosing an electronic type from the offered list, then
 * loading DFU devices and recovering a selected one.
 */
using BelnoVia.Mvvm.Models;
using BelnoVia.Dto;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using System.Collections.Generic;

namespace BelnoVia.Mvvm.ViewExecutors
{
    public interface IRecoveryWidgetViewExecutor : IWidgetViewExecutor<RecoveryWidgetModel>
    {
        void ChangeElectronicType(string electronicType);

        void LoadDfuDevices();

        void RecoverDevice(DfuDevice selectedDfuDevice);

        List<string> GetElectronicTypes();
    }
}
