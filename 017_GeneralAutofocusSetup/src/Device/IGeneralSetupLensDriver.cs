using ICC4cPwmSdk.Device;

namespace GeneralAutofocusSetup.Device
{
  /// <summary>
  /// Hides which lens controller is attached.
  /// </summary>
  public interface IGeneralSetupLensDriver
  {
    void InitializeDriver();
    void SetDiopter(float value);
    void SetCurrent(float current);
    void SetDiopterWithResponse(float value);

    (float, float) ReadMinimumMaximumFocalPower();
    (float, float) ReadMinimumMaximumCurrent();
    /// <summary>
    /// Tells whether the current setters and limits reach hardware.
    /// </summary>
    bool IsCurrentAvailable();

    /// <summary>
    /// The ICC-4c controller, or null when another driver is attached.
    /// </summary>
    IIcc4CPwmDeviceController GetController();
    bool IsIcc4cController();
  }
}
