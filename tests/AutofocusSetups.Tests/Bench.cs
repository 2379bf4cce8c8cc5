using System.Reflection;
using GenICamModuleSdk.Device;
using ICC4cPwmSdk.Device;
using LorsaLix.Dtos;
using PelmeTia.Tests;

namespace AutofocusSetups.Tests;

/// <summary>
/// A device controller of any interface: records every call and answers from Answers by member
/// name, or with defaults.
/// </summary>
public class DeviceFake : DispatchProxy
{
    public List<(string Name, object[] Args)> Calls { get; } = new();
    public Dictionary<string, Func<object[], object>> Answers { get; } = new();

    public static T Of<T>(out DeviceFake fake) where T : class
    {
        var device = Create<T, DeviceFake>();
        fake = (DeviceFake)(object)device;
        return device;
    }

    public List<object[]> CallsTo(string name)
    {
        lock (Calls)
            return Calls.Where(call => call.Name == name).Select(call => call.Args).ToList();
    }

    protected override object Invoke(MethodInfo targetMethod, object[] args)
    {
        lock (Calls)
            Calls.Add((targetMethod.Name, args));
        if (Answers.TryGetValue(targetMethod.Name, out var answer))
            return answer(args);
        var type = targetMethod.ReturnType;
        return type.IsValueType && type != typeof(void) && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
    }
}

/// <summary>
/// An ICC-4c lens and a 96x96 GenICam camera sharing one lens position; frames come from
/// SyntheticFocus (sharpest at 0.5). While channel 1's signal generator runs and drives the lens,
/// each frame is one trigger: frame k is taken on stair k of the stair wave.
/// </summary>
internal sealed class Bench
{
    private double _amplitude, _offset;
    private int _stairs = 1, _trigger;
    private bool _running, _generatorDrives;

    public Bench()
    {
        Lens = DeviceFake.Of<IIcc4CPwmDeviceController>(out var lens);
        LensFake = lens;
        lens.Answers["get_ProductTypesList"] = _ => Array.Empty<ProductProperties>();
        lens.Answers["SetInputSignalStaticInputFocalPower"] = a => FocalPower = (float)a[1];
        lens.Answers["SetInputSignalSignalGeneratorRunning"] = a => (_running, _trigger) = ((bool)a[1], 0);
        lens.Answers["SetInputSignalStageSystem"] = a => _generatorDrives = (EInputSignalStageSystem)a[1] == EInputSignalStageSystem.SignalGenerator;
        lens.Answers["SetInputSignalSignalGeneratorAmplitude"] = a => _amplitude = (float)a[1];
        lens.Answers["SetInputSignalSignalGeneratorOffset"] = a => _offset = (float)a[1];
        lens.Answers["SetInputSignalSignalGeneratorStairNumber"] = a => _stairs = (int)a[1];
        // Channel 1's amplitude, offset and stair number registers.
        lens.Answers["SetValue"] = a => (int)a[0] switch
        {
            24836 => _amplitude = (double)a[1], 24837 => _offset = (double)a[1], 24843 => _stairs = (int)(double)a[1], _ => null
        };

        Camera = DeviceFake.Of<IGenICamDeviceController>(out var camera);
        CameraFake = camera;
        camera.Answers["GetVendor"] = _ => "Lucid Vision Labs";
        camera.Answers["GetExposureTime"] = _ => (double?)5000;
        camera.Answers["GetFrameRate"] = _ => (double?)30;
        camera.Answers["GetCameraParameter"] = _ => 500.0;
        camera.Answers["GetWidthMax"] = _ => 96;
        camera.Answers["GetHeightMax"] = _ => 96;
        camera.Answers["GetMatImage"] = _ => SyntheticFocus.Frame(_running && _generatorDrives
            ? _offset - _amplitude + _trigger++ * 2 * _amplitude / _stairs
            : FocalPower);
    }

    public IIcc4CPwmDeviceController Lens { get; }
    public DeviceFake LensFake { get; }
    public IGenICamDeviceController Camera { get; }
    public DeviceFake CameraFake { get; }
    public double FocalPower { get; set; }
}
