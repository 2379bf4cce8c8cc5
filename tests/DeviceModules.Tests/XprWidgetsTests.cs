using System.Buffers.Binary;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using GeneralModuleCore.Services;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralXprActuatorsModule.Mvvm.ViewExecutors;
using ICC4cPwmSdk.Tests;
using LorsaLix.Device;
using LorsaLix.Dtos;
using Unity;
using Xunit;
using XprDriverModule.Module;
using XprDriverModule.Mvvm.ViewExecutors;
using XprDriverModuleSdk.Utils;

namespace DeviceModules.Tests;

public class XprWidgetsTests
{
    private static readonly EntityId ElectronicId = new(9, "XPR-Driver 9");

    /// <summary>
    /// An XPR driver board on a loopback port whose actuator EEPROM holds a version 14.1 image with valid CRCs: serial
    /// "XPR33-42", 0.3 mm stroke, 1.5 ms transition, sensitivity 1.5, resonance 120 Hz and Q factor 50 on both axes.
    /// </summary>
    private static FakeBoard Board()
    {
        var eeprom = new byte[0x2000];
        "XPR33-42"u8.ToArray().CopyTo(eeprom, 0x1164);
        (eeprom[4461], eeprom[4462]) = (100, 60);
        foreach (var axis in new[] { 4466, 4472 })
        {
            BinaryPrimitives.WriteUInt16BigEndian(eeprom.AsSpan(axis), 1500);
            BinaryPrimitives.WriteUInt16LittleEndian(eeprom.AsSpan(axis + 2), 30000);
            BinaryPrimitives.WriteUInt16BigEndian(eeprom.AsSpan(axis + 4), 5000);
        }

        var crc = new CrcCcittManager();
        (eeprom[1], eeprom[2]) = (14 >> 2, 14 << 6 & 0xFF | 1);
        eeprom[0] = crc.CrcCcitt8Bit(eeprom[1..3]);
        BinaryPrimitives.WriteUInt16BigEndian(eeprom.AsSpan(3), crc.CrcCcitt16Bit(eeprom[5..0x1164]));
        var board = new FakeBoard();
        board.Memory[0x1000] = eeprom;
        return board;
    }

    private static float[] Rounded(params float[] values) => values.Select(value => MathF.Round(value, 4)).ToArray();

    /// <summary>
    /// The widget's executor as the module resolves it, on the board connected through the module's resolver.
    /// </summary>
    private static T Widget<T>(FakeBoard board) where T : IWidgetViewExecutor
    {
        var container = ModuleHost.Load(new XprDriverRegistrar());
        XprDriverSdkConstants.IsDevelopment = false;
        var controller = container.Resolve<IDeviceControllerResolver>().Resolve(
            new ElectronicProperties(new ElectronicType("XPR-Driver"), "ICC4C001"), ElectronicId, EConnectionType.ComPort);
        Assert.True(controller.Connect(new Port(board.PortName)));
        var executor = container.Resolve<T>();
        executor.WidgetId = new WidgetId(new EntityId(1, "widget"), ElectronicId, null, null);
        executor.PostConstructor();
        return executor;
    }

    [Fact]
    public void InputSystem_WritesBothAxesWaveformToTheBoard_FromTheActuatorValuesItReadsBack()
    {
        using var board = Board();
        var executor = Widget<IInputSystemViewExecutor>(board);
        var read = new SemaphoreSlim(0);
        executor.OnModelChange += _ => read.Release();
        // Axis 0 runs on the board, axis 1 is stopped.
        (board.Registers[26625], board.Registers[26881]) = ([0, 0, 0, 1], [0, 0, 0, 0]);
        executor.GetValuesFromDevice();
        Assert.True(read.Wait(5000));
        Assert.Equal((true, false), (executor.Model.IsAxis0Running, executor.Model.IsAxis1Running));

        executor.SetAxisRunning(ETwoChannel.Two, true);
        executor.StartWaveform();

        var model = executor.Model;
        Assert.Equal([0.3f, 1.5f, 120f, 50f], Rounded(model.Displacement.Value, model.XprSamAxis1.Value, model.ResonanceFrequencyAxis1.Value, model.QFactorAxis1.Value));
        Assert.Equal((104, 105), (board.GetInt(16384), board.GetInt(16389)));
        Assert.Equal((10000f, 10000f), (board.GetFloat(26628), board.GetFloat(26884)));
        Assert.Equal((1, 1), (board.GetInt(26625), board.GetInt(26881)));
        // 50 Hz at 10 kHz: 200 points a period, axis 1's block after axis 0's.
        Assert.Equal(200, model.VectorPoints0.Count);
        float[] Stored(int start) => Enumerable.Range(start, 200).Select(i => BinaryPrimitives.ReadSingleBigEndian(board.Memory[9728].AsSpan(4 * i))).ToArray();
        Assert.Equal(model.VectorPoints0.Select(point => (float)point.Y), Stored(0));
        Assert.Equal(model.VectorPoints1.Select(point => (float)point.Y), Stored(200));
        // The stroke spans the nominal displacement; where the plate rests the drive is the displacement scaled by
        // the gain and the driver's factor and divided by the sensitivity.
        var stroke = model.TrajectoryAxis0.Select(point => point.Y).ToList();
        Assert.Equal(0.3, stroke.Max() - stroke.Min(), 6);
        Assert.Equal(0.15 * 0.93 / 1.5, model.VectorPoints0[99].Y, 6);
        Assert.True(model.WaveformRunning);
    }

    [Fact]
    public void EepromReadout_ReadsTheActuatorEeprom_DecodesIt_AndReportsABrokenCrc()
    {
        using var board = Board();
        var executor = Widget<IEepromReadoutViewExecutor>(board);
        var notifications = new List<string>();
        executor.ShowNotificationEvent += (text, _, _) => notifications.Add(text);
        var finished = new SemaphoreSlim(0);
        executor.OnModelChange += model => { if (model.IsRwFinished) finished.Release(); };

        executor.ReadEeprom(0, 1024);

        Assert.True(finished.Wait(10000));
        var model = executor.Model;
        Assert.Equal(1024, model.EepromData.Count);
        Assert.Equal(board.Memory[0x1000][0x1160..0x1168], model.EepromData[0x1160 / 8].Bytes);
        var decoded = model.DecodedEeprom.Values.ToDictionary(value => value.Name, value => value.GetValue());
        Assert.Equal((14, 1, "XPR33-42"), (decoded["Version"], decoded["Sub-version"], decoded["Serial number"]));
        Assert.Equal([0.3f, 1.5f, 120f, 50f], Rounded((float)decoded["Nominal displacement (mm)"], (float)decoded["Sensitivity (SAM) axis 0"],
            (float)decoded["Resonance frequency axis 0 (Hz)"], (float)decoded["Q factor axis 1"]));
        Assert.Empty(notifications);

        board.Memory[0x1000][100] ^= 1;
        executor.ReadEeprom(0, 1024);
        Assert.True(finished.Wait(10000));
        Assert.Equal([GeneralModuleUi.Resources.Localization.EepromCrcViolation], notifications);
    }
}
