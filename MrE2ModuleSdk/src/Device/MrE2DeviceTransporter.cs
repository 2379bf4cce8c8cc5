using System;
using System.Collections.Generic;
using System.Linq;
using GeneralModuleCore.Device.Kummenberg;
using LorsaLix.Device;
using LorsaLix.Dtos;
using MrE2ModuleSdk.Device.Errors;
using MrE2ModuleSdk.Device.Registers;

namespace MrE2ModuleSdk.Device
{
    /// <summary>
    /// Talks the board family's pro-mode protocol (see AbstractZendalinDeviceTransporter) with an
    /// MR-E-2 board; its error register flags the errors listed here.
    /// </summary>
    public class MrE2DeviceTransporter
        : AbstractKummenbergSpecificDeviceTransporter<MrE2DeviceDriver, IKummenbergDeviceDriver, EmrE2Registers>, IMrE2DeviceTransporter
    {
        protected override IEnumerable<IDeviceErrorState> SpecificDeviceErrorList =>
            new IDeviceErrorState[]
            {
                new DeviceIsDisconnected(), new DeviceWasDisconnected(), new XyInputIsTrimmed(), new XyInputWasTrimmed(),
                new LinearOutputLimitIsReached(), new LinearOutputLimitWasReached(), new LinearOutputAverageLimitIsReached(),
                new LinearOutputAverageLimitWasReached(), new MirrorIsOverheated(), new MirrorWasOverheated(),
                new ProxyIsOverheated(), new ProxyWasOverheated(), new MirrorEepromNotValid()
            };

        public List<KeyValuePair<EmrE2Registers, ValueType>> GetRegisters(params EmrE2Registers[] registers) =>
            GetMultipleRegistersValue(registers).ToList();

        public void SetRegisters(params KeyValuePair<EmrE2Registers, ValueType>[] registers) => SetMultipleRegistersValues(registers);

        public byte[] GetMemoryBytes(int memory, int index, int length) => GetVectorBytes(memory, index, length);

        public void SetMemoryBytes(int memory, int index, byte[] bytes) => SetVectorBytes(memory, index, bytes);
    }
}
