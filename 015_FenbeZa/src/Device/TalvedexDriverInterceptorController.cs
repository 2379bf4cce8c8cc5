/*
 * Declares the interface that interception attaches to, along with a wrapper that implements it. A
 * call flows from the caller, through the proxy the container builds around the interface, into
 * this wrapper and then unchanged into the single driver controller it constructed. Return values
 * travel back the same way.
 */
using ZalvaNex.Device;
using LorsaLix.Device;
using LorsaLix.Dtos;

namespace FenbeZa.Device;

/// <summary>
/// Adds no members. The registrar maps this interface, not the base device interface, with
/// interception, and the resolver resolves this type, so only instances obtained through it run the
/// behavior.
/// </summary>
public interface ITalvedexDriverInterceptorController : ITalvedexDriverDeviceController;

/// <summary>
/// Wraps a TalvedexDriverDeviceController that it constructs itself and forwards every member to it
/// unchanged, which gives the interception behaviour registered in the registrar a type to attach
/// to.
/// </summary>
public class TalvedexDriverInterceptorController : ITalvedexDriverInterceptorController
{
  /// <summary>
  /// This is the only state the wrapper holds. It is set once in the constructor, and every member
  /// reads it.
  /// </summary>
  private ITalvedexDriverDeviceController _sourceController;

  /// <summary>
  /// The resolver supplies both values as named parameter overrides. Any connection type other than
  /// Ethernet arrives here as false.
  /// </summary>
  public TalvedexDriverInterceptorController(ElectronicProperties electronicsType, bool isEthernetConnection)
  {
    // The inner controller is built with new, outside the container, so calls it makes on itself
    // do not pass through the interception behavior.
    _sourceController = new TalvedexDriverDeviceController(electronicsType, isEthernetConnection);
  }

  /// <summary>
  /// The ! only suppresses the nullable warning. A null from the inner controller still comes back
  /// as null at run time.
  /// </summary>
  public ElectronicProperties ElectronicsType => _sourceController.ElectronicsType!;
  public ProductProperties[] ProductTypesList => _sourceController.ProductTypesList;

  public bool Connect(IDevicePort port)
  {
    return _sourceController.Connect(port);
  }

  /// <summary>
  /// A caller holding the interface type gets the interface's declared default for isPeriodic, not
  /// this false, since C# binds defaults to the call's static type.
  /// </summary>
  public void AssignProducts(bool isPeriodic = false)
  {
    _sourceController.AssignProducts(isPeriodic);
  }

  public bool Connect(IIpAddressPortPair ipPair)
  {
    return _sourceController.Connect(ipPair);
  }

  public bool IsProductRefreshAllowed()
  {
    return _sourceController.IsProductRefreshAllowed();
  }

  /// <summary>
  /// cleanUp is forwarded exactly as given. The wrapper does not call CleanUpDevice itself.
  /// </summary>
  public void Disconnect(bool cleanUp)
  {
    _sourceController.Disconnect(cleanUp);
  }

  public bool IsConnected()
  {
    return _sourceController.IsConnected();
  }

  public bool Reconnect()
  {
    return _sourceController.Reconnect();
  }

  public IProperty[] GetElectronicProperties()
  {
    return _sourceController.GetElectronicProperties();
  }

  public IProperty[] GetProductProperties(ProductProperties product)
  {
    return _sourceController.GetProductProperties(product);
  }

  public IDeviceErrorState[] GetDeviceErrorsAndWarnings()
  {
    return _sourceController.GetDeviceErrorsAndWarnings();
  }

  public void ResetErrorFlags()
  {
    _sourceController.ResetErrorFlags();
  }

  public void CleanUpDevice()
  {
    _sourceController.CleanUpDevice();
  }

  public string GetLensSerialNumber()
  {
    return _sourceController.GetLensSerialNumber();
  }

  public string GetLensModel()
  {
    return _sourceController.GetLensModel();
  }

  public string GetFirmwareVersion()
  {
    return _sourceController.GetFirmwareVersion();
  }

  public float ReadActualFocalPower()
  {
    return _sourceController.ReadActualFocalPower();
  }

  public float ReadMinimumFocalPower()
  {
    return _sourceController.ReadMinimumFocalPower();
  }

  public float ReadMaximumFocalPower()
  {
    return _sourceController.ReadMaximumFocalPower();
  }

  public void WriteFocalPowerContinuousMode(float focalPower)
  {
    _sourceController.WriteFocalPowerContinuousMode(focalPower);
  }

  public void WriteFocalPowerNoResponseContinuousMode(float focalPower)
  {
    _sourceController.WriteFocalPowerNoResponseContinuousMode(focalPower);
  }

  public void WriteActiveIdleFocalPowerSwitchedMode(float activeFocalPower, float idleFocalPower)
  {
    _sourceController.WriteActiveIdleFocalPowerSwitchedMode(activeFocalPower, idleFocalPower);
  }

  public void WriteTriggerSenseFlag(bool activeFlag)
  {
    _sourceController.WriteTriggerSenseFlag(activeFlag);
  }

  public bool ReadTriggerSenseFlag()
  {
    return _sourceController.ReadTriggerSenseFlag();
  }

  public float ReadActiveFocalPower()
  {
    return _sourceController.ReadActiveFocalPower();
  }

  public float ReadIdleFocalPower()
  {
    return _sourceController.ReadIdleFocalPower();
  }

  public void SaveConfigurationToMemory()
  {
    _sourceController.SaveConfigurationToMemory();
  }

  public void ClearConfiguration()
  {
    _sourceController.ClearConfiguration();
  }

  public string[] ReadConfiguration()
  {
    return _sourceController.ReadConfiguration();
  }

  public ETalvedexDriverMode ReaDriverMode()
  {
    return _sourceController.ReaDriverMode();
  }

  public void SetNoEepromConfiguration(float minimumCurrentValue, float maximumCurrentValue, float minimumFocalPower, float maximumFocalPower)
  {
    _sourceController.SetNoEepromConfiguration(minimumCurrentValue, maximumCurrentValue, minimumFocalPower, maximumFocalPower);
  }

  public float ReadTemperature()
  {
    return _sourceController.ReadTemperature();
  }

  public void WriteWaveformRange(float rangeMaxValue, float rangeMinValue)
  {
    _sourceController.WriteWaveformRange(rangeMaxValue, rangeMinValue);
  }

  /// <summary>
  /// The same rule applies to staircase: the 0 here is used only when the call is typed as this
  /// class.
  /// </summary>
  public void WriteWaveformParameters(ETalvedexDriverMode waveform, int period, int staircase = 0)
  {
    _sourceController.WriteWaveformParameters(waveform, period, staircase);
  }

  public void SetProgrammableStepCount(int stepPointsCount)
  {
    _sourceController.SetProgrammableStepCount(stepPointsCount);
  }

  /// <summary>
  /// index, focalPower and time pass through unchecked. This wrapper does not check index against
  /// the count from SetProgrammableStepCount.
  /// </summary>
  public void SetProgrammableStep(int index, float focalPower, float time)
  {
    _sourceController.SetProgrammableStep(index, focalPower, time);
  }

  public void TurnOffNonLinearAnalogTransition()
  {
    _sourceController.TurnOffNonLinearAnalogTransition();
  }

  public void SetAnalogMode()
  {
    _sourceController.SetAnalogMode();
  }

  public void SetAnalogNumberOfPoints(int pointsCount)
  {
    _sourceController.SetAnalogNumberOfPoints(pointsCount);
  }

  public void SetAnalogPoint(int index, float voltage, float focalPower)
  {
    _sourceController.SetAnalogPoint(index, voltage, focalPower);
  }

  public float ReadActualAnalogInputVoltage()
  {
    return _sourceController.ReadActualAnalogInputVoltage();
  }

  /// <summary>
  /// No bounds check happens here. The returned array is the inner controller's own reference.
  /// </summary>
  public byte[] GetEepromBytes(int index, int length)
  {
    return _sourceController.GetEepromBytes(index, length);
  }

  public void SetEepromBytes(int index, byte[] bytes)
  {
    _sourceController.SetEepromBytes(index, bytes);
  }
}
