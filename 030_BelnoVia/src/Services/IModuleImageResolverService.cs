/*
 * Declares resolving the module image for a given electronic type.
 */
using GeneralModuleUi.Device;
using LorsaLix.Dtos;

namespace BelnoVia.Services
{
    public interface IModuleImageResolverService
    {
        IModuleImage TryResolve(ElectronicType electronicType);
    }
}
