/*
 * Lists the system's video capture devices through Media Foundation, returning each device's
 * position in the enumeration and its friendly name.
 */
using System.Collections.Generic;
using System.Linq;
using SharpDX.MediaFoundation;

namespace EvmeVo.Services
{
    public class BasicCameraProviderService : IBasicCameraProviderService
    {
        public List<BasicCameraDto> GetSystemCameras()
        {
            var systemCameras = new List<BasicCameraDto>();

            // An attribute store with room for one attribute, used to limit the enumeration to
            // video capture sources.
            var attributes = new MediaAttributes(1);
            attributes.Set(CaptureDeviceAttributeKeys.SourceType.Guid, CaptureDeviceAttributeKeys.SourceTypeVideoCapture.Guid);

            Activate[] cameraActivations = MediaFactory.EnumDeviceSources(attributes);

            // The index is only a position in this enumeration, so the same camera can get a
            // different index when devices are added or removed.
            for (int i = 0; i < cameraActivations.Count(); i++)
            {
                string sourceName = cameraActivations[i].Get(CaptureDeviceAttributeKeys.FriendlyName);
                systemCameras.Add(new BasicCameraDto(i, sourceName));
            }

            return systemCameras;
        }
    }
}
