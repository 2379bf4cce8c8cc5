using Castle.DynamicProxy;
using GenICamModuleSdk.Device;
using ICC4cPwmSdk.Device;

namespace PelmeTia.Tests;

/// <summary>
/// A lens driver and a camera sharing one lens position. While channel 1's signal generator runs
/// and drives the lens, each camera frame is one trigger pulse: frame k is taken on stair k of
/// the stair wave (offset - amplitude + k * 2 * amplitude / stairs). Otherwise the lens holds its
/// static focal power. Frames come from SyntheticFocus.
/// </summary>
internal sealed class FakeLensAndCamera : IInterceptor
{
    private static readonly ProxyGenerator Generator = new();
    private bool _running, _generatorDrives;
    private double _amplitude, _offset;
    private int _stairs = 1, _trigger;

    public FakeLensAndCamera()
    {
        Lens = Generator.CreateInterfaceProxyWithoutTarget<IIcc4CPwmDeviceController>(this);
        Camera = Generator.CreateInterfaceProxyWithoutTarget<IGenICamDeviceController>(this);
    }

    public IIcc4CPwmDeviceController Lens { get; }
    public IGenICamDeviceController Camera { get; }
    public double StaticFocalPower { get; private set; }
    public bool GeneratorRunning => _running;
    public Dictionary<string, int> CameraParameters { get; } = new();
    public int FramesLeft { get; set; } = int.MaxValue;

    public void Intercept(IInvocation invocation)
    {
        var a = invocation.Arguments;
        switch (invocation.Method.Name)
        {
            case "SetInputSignalSignalGeneratorRunning": _running = (bool)a[1]; _trigger = 0; break;
            case "SetInputSignalStageSystem": _generatorDrives = (EInputSignalStageSystem)a[1] == EInputSignalStageSystem.SignalGenerator; break;
            case "SetInputSignalSignalGeneratorAmplitude": _amplitude = (float)a[1]; break;
            case "SetInputSignalSignalGeneratorOffset": _offset = (float)a[1]; break;
            case "SetInputSignalSignalGeneratorStairNumber": _stairs = (int)a[1]; break;
            case "SetInputSignalStaticInputFocalPower": StaticFocalPower = (float)a[1]; break;
            // Channel 1's amplitude, offset and stair number registers.
            case "SetValue" when (int)a[0] == 24836: _amplitude = (double)a[1]; break;
            case "SetValue" when (int)a[0] == 24837: _offset = (double)a[1]; break;
            case "SetValue" when (int)a[0] == 24843: _stairs = (int)(double)a[1]; break;
            case "SetCameraParameter": CameraParameters[(string)a[0]] = Convert.ToInt32(a[1]); break;
            case "GetCameraParameter": invocation.ReturnValue = Convert.ChangeType(500, invocation.Method.ReturnType); break; // fps
            case "GetExposureTime": invocation.ReturnValue = (double?)5000; break;
            case "GetMatImage":
                if (FramesLeft-- <= 0) break;
                var position = _running && _generatorDrives ? _offset - _amplitude + _trigger++ * 2 * _amplitude / _stairs : StaticFocalPower;
                invocation.ReturnValue = SyntheticFocus.Frame(position);
                break;
            default:
                var type = invocation.Method.ReturnType;
                if (type != typeof(void) && type.IsValueType) invocation.ReturnValue = Activator.CreateInstance(type);
                break;
        }
    }
}
