namespace FoVSetup.Module;

/// <summary>
/// The type registered with interception; it adds nothing to the plain controller.
/// </summary>
public interface IFovSetupInterceptorController : IFovSetupController
{
}
