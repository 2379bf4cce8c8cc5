/*
 * Turns a device error into a message by matching its code against the errors known for the
 * electronic type.
 */
using System.Linq;
using BelnoVia.Resources.Localization;
using LorsaLix.Dtos;
using Unity;

namespace BelnoVia.Services;

/// <summary>
/// A class responsible for translating error flags into human-readable messages.
/// </summary>
public class ErrorFlagsTranslatorManager : IErrorFlagsTranslatorManager
{
    private IDeviceErrorResolverService _deviceErrorResolverService;

    [Dependency]
    public IDeviceErrorResolverService DeviceErrorResolverService
    {
        set { _deviceErrorResolverService = value; }
    }

    public string GetErrorMessage(ElectronicType electronicId, IDeviceErrorState error)
    {
        // Falls back to the localized unknown-error text when no code matches or the match has no
        // message; SingleOrDefault throws if two entries share the code.
        return _deviceErrorResolverService.ResolveDeviceErrors(electronicId)
            .SingleOrDefault(deviceError => error.Code == deviceError.Code)?.ErrorMessage
               ?? Localization.DeviceError_UnknownError;
    }
}
