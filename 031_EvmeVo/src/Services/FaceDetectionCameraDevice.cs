/*
 * Holds a numeric camera identifier, which stays settable after construction.
 */
using System;

namespace EvmeVo.Services
{
	public class FaceDetectionCameraDevice
    {
		public FaceDetectionCameraDevice(Int32 cameraId)
		{
			CameraId = cameraId;
		}

		public int CameraId { get; set; }
    }
}
