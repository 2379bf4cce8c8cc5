/*
 * Controller contract exposing the lens driver and camera used by a setup.
 */
using GeneralAutofocusSetup.Device;

namespace GenICamGardasoftSetup.Module;

public interface IGenICamGardasoftController
{
    public IGeneralSetupLensDriver LensDriver { get; }
    public IGeneralSetupCamera CameraController { get; }
}
