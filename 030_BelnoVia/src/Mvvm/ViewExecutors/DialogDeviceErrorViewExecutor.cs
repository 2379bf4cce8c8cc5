/*
 * Reads the current errors and warnings of one electronic's device controller, turns each into
 * display text for the error dialog, and clears them again. Both services arrive by Unity setter
 * injection after construction, so neither method may be called before the container has filled
 * them. Clearing resets the flags on the controller and then dispatches a Redux action so the
 * stored state also shows no error.
 */
using BelnoVia.Mvvm.Models;
using BelnoVia.Redux.Selectors;
using BelnoVia.Redux.State;
using GeneralModuleUi.Mvvm.Platform;
using Unity;
using BelnoVia.Services;
using System.Collections.Generic;
using System.Linq;
using BelnoVia.Redux.Actions;
using EvmeVo.Dtos;
using LorsaLix.Dtos;

namespace BelnoVia.Mvvm.ViewExecutors
{
    public class DialogDeviceErrorViewExecutor : AbstractViewExecutor<IDialogDeviceErrorSelector, DialogDeviceErrorModel, ReduxState>, IDialogDeviceErrorViewExecutor
    {
        private IDeviceControllerLookupService _deviceControllerLookupService;
        private IErrorFlagsTranslatorManager _errorFlagsTranslatorManager;

        [Dependency]
        public IDeviceControllerLookupService DeviceControllerLookupService
        {
            set => _deviceControllerLookupService = value;
        }

        [Dependency]
        public IErrorFlagsTranslatorManager ErrorFlagsTranslatorManager
        {
            set => _errorFlagsTranslatorManager = value;
        }

        public List<DeviceError> GetErrorList(ElectronicItemState electronic)
        {
            var controller = _deviceControllerLookupService.GetController(electronic);
            // Each controller entry becomes one DeviceError, with text chosen by the electronic's
            // type and the entry, and the controller's order is kept.
            return controller.GetDeviceErrorsAndWarnings().Select(error => CreateDeviceError(error, electronic.Properties.Type)).ToList();
        }

        private DeviceError CreateDeviceError(IDeviceErrorState error, ElectronicType electronicType)
        {
            return new DeviceError(_errorFlagsTranslatorManager.GetErrorMessage(electronicType, error), error.ErrorType);
        }
        
        public void ClearErrorFlags(ElectronicItemState electronic)
        {
            // The device flags are reset before the state changes, so the store reports NoError
            // only after the controller call has returned.
            _deviceControllerLookupService.GetController(electronic).ResetErrorFlags();
            Dispatch(new ChangeElectronicError(electronic.Id, EDeviceErrorType.NoError));
        }
    }

    public class DeviceError
    {
        public DeviceError(string errorText, EDeviceErrorType errorType) 
        {
            ErrorText = errorText;
            ErrorType = errorType;
        }

        public string ErrorText { get; set; }
        public EDeviceErrorType ErrorType { get; set; }
    }
}
