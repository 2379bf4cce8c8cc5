/*
 * Declares resolving the UI systems for one electronic type, and the platform systems, which take
 * no electronic type.
 */
using GeneralModuleUi.Device;
using LorsaLix.Dtos;
using System.Collections.Generic;
using BelnoVia.Systems.UiDeviceSystems;

namespace BelnoVia.Services
{
    public interface ISystemUiResolverService
    {
        IList<IUiDeviceSystem> ResolveDeviceSystems(ElectronicType electronicsId);
        IList<IUiPlatformSystem> ResolvePlatformSystems();
    }
}
