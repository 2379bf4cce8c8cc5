/*
 * Declares the device-error dialog's actions: reading one device's error list and clearing its
 * error flags.
 */
using EvmeVo.Dtos;
using BelnoVia.Mvvm.Models;
using System.Collections.Generic;
using GeneralModuleUi.Mvvm.Platform;

namespace BelnoVia.Mvvm.ViewExecutors
{
    public interface IDialogDeviceErrorViewExecutor : IViewExecutor<DialogDeviceErrorModel>
    {
        List<DeviceError> GetErrorList(ElectronicItemState electronic);

        void ClearErrorFlags(ElectronicItemState electronic);
    }
}
