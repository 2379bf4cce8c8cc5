/*
 * Gives the container a separate registration that interception can wrap. The lens driver and
 * camera are forwarded from an inner plain controller.
 */
using GeneralAutofocusSetup.Device;
using GeneralModuleUi.Device;
using LorsaLix.Dtos;

namespace GenICamGardasoftSetup.Module;

/// <summary>
/// The registration the interception behaviour wraps; it adds nothing to the controller.
/// </summary>
public interface IGenICamGardasoftInterceptorController : IGenICamGardasoftController
{
}

public class GenICamGardasoftInterceptorController : IGenICamGardasoftInterceptorController
{
    private IGenICamGardasoftController _sourceController;

    public GenICamGardasoftInterceptorController(ElectronicProperties electronicsType,
        IGeneralSetupLensDriver lensDriver, IGeneralSetupCamera genICamController)
    {
        // The inner controller is built directly rather than resolved. Its arguments are whatever
        // the container supplies for these constructor parameter names.
        _sourceController = new GenICamGardasoftController(electronicsType, lensDriver, genICamController);
    }
    /// <summary>
    /// The inner controller holds ElectronicsType, but it is not forwarded here.
    /// </summary>
    public IGeneralSetupLensDriver LensDriver => _sourceController.LensDriver;
    public IGeneralSetupCamera CameraController => _sourceController.CameraController;
}
