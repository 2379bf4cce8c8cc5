using GeneralModuleCore.Device.Kummenberg;

namespace XprDriverModuleSdk.Device;

/// <inheritdoc cref="IXprDriverDeviceDriver" />
public class XprDriverDeviceDriver : AbstractKummenbergComPortDeviceDriver, IXprDriverDeviceDriver;
