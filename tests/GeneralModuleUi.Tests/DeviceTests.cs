using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GeneralModuleCore.Device.Zendalin;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using GeneralModuleUi.Services;
using Unity;
using Unity.Interception;
using Unity.Interception.ContainerIntegration;
using Unity.Interception.Interceptors.InstanceInterceptors.InterfaceInterception;
using Unity.Lifetime;
using Xunit;

namespace GeneralModuleUi.Tests
{
    public interface ILampController
    {
        int ReadCurrent();
        byte[] ReadEeprom();
        void SetCurrent(int value);
        int ReadTemperature();
    }

    public class RefusingLampController : ILampController
    {
        public int ReadCurrent() => throw new ZendalinErrorException((int)EZendalinErrorCodes.UnknownRegister, 0x21, new byte[] { 1, 3 });
        public byte[] ReadEeprom() => throw new ZendalinErrorException((int)EZendalinErrorCodes.CrcMismatch, 0x30, null);
        public void SetCurrent(int value) => throw new ZendalinErrorException((int)EZendalinErrorCodes.WriteLocked, 0x22, new byte[0]);
        public int ReadTemperature() => throw new TimeoutException("no answer");
    }

    public class PollingExecutor() : AbstractPeriodicModelUpdateWidgetViewExecutor<LampModel>(5)
    {
        public int Ticks;
        public override void PostConstructor() { }
        protected override void PeriodicUpdateModel()
        {
            Interlocked.Increment(ref Ticks);
            throw new TimeoutException("Device not responding");
        }
    }

    public class MemoryModel() : AbstractEepromReadWriteModel(new ActionButtonContextMenuItem[0],
        new ObservableCollection<EepromDataRow>(), new ObservableCollection<EepromDataRow>(), false, true, 0, 10, 0, 0, true);

    /// <summary>A 32-byte device memory holding 0..31, read 16 bytes a message in rows of 8.</summary>
    public class MemoryExecutor() : AbstractGeneralEepromReadWriteExecutor<MemoryModel>(32, 8, 0, 16)
    {
        public readonly byte[] Memory = Enumerable.Range(0, 32).Select(i => (byte)i).ToArray();
        public readonly List<(int Index, int Length)> Reads = new();
        public IList<byte> CheckedImage;

        public override void PostConstructor() => TriggerModelChanged(new MemoryModel());
        protected override byte[] GetEepromBytes(int currentIndex, int length)
        {
            Reads.Add((currentIndex, length));
            return Memory.Skip(currentIndex).Take(length).ToArray();
        }
        public override bool IsEepromCrcValid(IList<byte> eepromData) { CheckedImage = eepromData; return false; }
        protected override void DispatchChangeEepromDataAction(List<EepromDataRow> eepromData) => Model.EepromData = new(eepromData);
        protected override void UpdateEepromCrc(IEepromStructure eepromStructure) { }
        protected override void SetEepromBytes(int index, byte[] bytes) { }
        protected override void ReparseEeprom() { }
        public override void ToggleSettingsVisible() { }
        public override List<EepromDataRow> GetEepromDataWithUpdatedCrcAfterWrite() => null;
        public override void LockEepromWriting() { }
        public override void UnlockEepromWriting() { }
        public override void WriteNewEepromValuesWithCrc(bool isCrcUpdate) { }
    }

    /// <summary>The 32-byte memory of <see cref="MemoryExecutor" />, where nothing from byte 16 on can be read.</summary>
    public class HalfReadableMemoryExecutor : MemoryExecutor
    {
        protected override byte[] GetEepromBytes(int currentIndex, int length) =>
            currentIndex >= 16 ? null : base.GetEepromBytes(currentIndex, length);
    }

    public class SliderViewModel : AbstractWidgetRealTimeSliderViewModel<PollingExecutor, LampModel, SliderViewModel>
    {
        public override void OnViewExecutorChange(LampModel model) { }

        public Task Set(FloatDataModel data, Action setTask) => SetWhenAvailable(data, setTask);
    }

    public class DeviceTests
    {
        [Fact]
        public void InterceptedControllerTurnsDeviceRefusalIntoDefaultValueAndLetsOtherFaultsThrough()
        {
            var container = new UnityContainer();
            container.AddNewExtension<Interception>();
            container.RegisterType<ILampController, RefusingLampController>(new PerResolveLifetimeManager(),
                new InterceptionBehavior<GeneralModuleUi.Device.InterceptionBehavior>(), new Interceptor<InterfaceInterceptor>());
            var controller = container.Resolve<ILampController>();

            Assert.Equal(0, controller.ReadCurrent());
            Assert.Empty(controller.ReadEeprom());
            controller.SetCurrent(5);
            Assert.Throws<TimeoutException>(() => controller.ReadTemperature());
        }

        [Fact]
        public void PeriodicUpdateRepeatsReportsAFailureRunOnceAndStops()
        {
            var executor = new PollingExecutor();
            var notes = new ConcurrentQueue<string>();
            executor.ShowNotificationEvent += (text, type, ms) => notes.Enqueue(text);

            executor.StartUpdatingModel();
            Assert.True(SpinWait.SpinUntil(() => Volatile.Read(ref executor.Ticks) >= 3, 5000));
            executor.StopUpdatingModel();
            Thread.Sleep(50);
            var ticks = Volatile.Read(ref executor.Ticks);
            Thread.Sleep(50);

            Assert.Equal(ticks, Volatile.Read(ref executor.Ticks));
            Assert.Equal(new[] { "Device not responding" }, notes);
        }

        [Fact]
        public void PartialEepromReadShowsTheRowsAndChecksCrcOverTheWholeImage()
        {
            var executor = new MemoryExecutor();
            executor.PostConstructor();
            var notes = new ConcurrentQueue<string>();
            executor.ShowNotificationEvent += (text, type, ms) => notes.Enqueue(text);
            var finished = new ManualResetEventSlim();
            executor.OnModelChange += model => { if (model.IsRwFinished) finished.Set(); };

            executor.ReadEeprom(8, 2);

            Assert.True(finished.Wait(5000));
            Assert.Equal(new[] { 8, 16 }, executor.Model.RenderedEepromData.Select(row => row.Index));
            Assert.Equal(executor.Memory.Skip(8).Take(16), executor.Model.RenderedEepromData.SelectMany(row => row.Bytes));
            Assert.Equal(new[] { (8, 16), (0, 16), (16, 16) }, executor.Reads);
            Assert.Equal(executor.Memory, executor.CheckedImage);
            Assert.Equal(new[] { "EEPROM data failed CRC check." }, notes);
        }

        [Fact]
        public async Task ASetThatThrowsDoesNotBlockTheNextSetOfTheSameValue()
        {
            var viewModel = new SliderViewModel();
            var data = new FloatDataModel(1);

            await Assert.ThrowsAsync<TimeoutException>(() => viewModel.Set(data, () => throw new TimeoutException("no answer")));
            var sent = false;
            await viewModel.Set(data, () => sent = true);

            Assert.True(sent);
        }

        [Fact]
        public void EepromReadThatGetsNothingForALaterBlockShowsTheRowsReadBefore()
        {
            var executor = new HalfReadableMemoryExecutor();
            executor.PostConstructor();
            var notes = new ConcurrentQueue<string>();
            executor.ShowNotificationEvent += (text, type, ms) => notes.Enqueue(text);
            var finished = new ManualResetEventSlim();
            executor.OnModelChange += model => { if (model.IsRwFinished) finished.Set(); };

            executor.ReadEeprom(0, 4);

            Assert.True(finished.Wait(5000));
            Assert.Equal(new[] { 0, 8 }, executor.Model.RenderedEepromData.Select(row => row.Index));
            Assert.Equal(new[] { "EEPROM data failed CRC check." }, notes);
        }
    }
}
