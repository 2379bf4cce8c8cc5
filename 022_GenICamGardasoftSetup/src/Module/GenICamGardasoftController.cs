/*
 * Immutable bundle of the electronics type, lens driver and camera passed in at construction.
 */
using GeneralAutofocusSetup.Device;
using LorsaLix.Dtos;

namespace GenICamGardasoftSetup.Module;

public class GenICamGardasoftController : IGenICamGardasoftController
{
    public GenICamGardasoftController(ElectronicProperties electronicsType,
        IGeneralSetupLensDriver lensDriver, IGeneralSetupCamera genICamController)
    {
        ElectronicsType = electronicsType;
        LensDriver = lensDriver;
        CameraController = genICamController;
    }

    public IGeneralSetupLensDriver LensDriver { get; }
    public IGeneralSetupCamera CameraController { get; }
    /// <summary>
    /// This property is not part of the controller interface, so only code holding this concrete
    /// type can reach it.
    /// </summary>
    public ElectronicProperties ElectronicsType { get; }
}
