/*
 * Contract for a service that returns a list of BasicCameraDto from GetSystemCameras.
 */
using System.Collections.Generic;
using EvmeVo.Dtos;
using LorsaLix.Dtos;

namespace EvmeVo.Services
{
    public interface IBasicCameraProviderService
    {
        List<BasicCameraDto> GetSystemCameras();
    }
}
