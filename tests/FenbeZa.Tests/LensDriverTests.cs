using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using FenbeZa.Dto;
using FenbeZa.Mvvm.ViewExecutors;
using FenbeZa.Mvvm.ViewExecutors.FocalPower;
using FenbeZa.Services;
using GeneralModuleUi;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Services;
using Unity;
using Xunit;

namespace FenbeZa.Tests
{
    /// <summary>
    /// Cases of the lens driver module and the module UI parts it builds on.
    /// </summary>
    public class LensDriverTests
    {
        /// <summary>A driver whose call of one method fails as a lost connection does; the lens limits read 10..20.</summary>
        private class FailingDriver(string failingMethod) : Castle.DynamicProxy.IInterceptor
        {
            public void Intercept(Castle.DynamicProxy.IInvocation invocation)
            {
                var name = invocation.Method.Name;
                if (name == failingMethod) throw new IOException("Device is disconnected");
                var type = invocation.Method.ReturnType;
                invocation.ReturnValue = name == "ReadMinimumFocalPower" ? 10f
                    : name == "ReadMaximumFocalPower" ? 20f
                    : type.IsValueType && type != typeof(void) ? Activator.CreateInstance(type) : null;
            }
        }

        private static UnityContainer Module(Castle.DynamicProxy.IInterceptor driver = null, string file = null)
        {
            var container = ModuleTests.ConnectedModule(out _, file);
            if (driver != null) ModuleTests.ReplaceDriver(container, driver);
            return container;
        }

        private static void InCulture(string name, Action action)
        {
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo(name);
            try
            {
                action();
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void PointUploadsThatFailMidwayClearTheBusyFlag()
        {
            var analog = ModuleTests.Executor<IFocalSystemAnalogModeViewExecutor>(Module(new FailingDriver("SetAnalogPoint")));
            analog.SetFocalPowerBoundaries(10f, 20f);
            analog.Model.IsAnalogTransition = true;
            analog.Model.StepPoints = new(new[] { new FocalAnalogDataRow(0, 15f, 1f), new FocalAnalogDataRow(1, 20f, 10f) });

            Assert.ThrowsAny<Exception>(() => analog.SetToDevice().Wait());
            Assert.False(analog.Model.SettingPointsInProgress);

            var waveform = ModuleTests.Executor<IFocalSystemWaveformModeViewExecutor>(Module(new FailingDriver("SetProgrammableStep")));
            waveform.Model.StepPoints = new(new[] { new FocalWaveformDataRow(0, 15f, 20) });

            Assert.ThrowsAny<Exception>(() => waveform.SetToDevice(2f, -1f, "Step points", "Once per trigger", 100, 0).Wait());
            Assert.False(waveform.Model.SettingPointsInProgress);
        }

        [Fact]
        public void ChannelAfterAnotherFieldOfTheStoredConfigurationIsRead()
        {
            var executor = ModuleTests.Executor<IConfigurationViewExecutor>(Module(new RecordingDriver("MD4, CH1, AF1.5, IF-2, IPdhcp, FL0")));

            executor.GetConfiguration().Wait();

            Assert.Contains(("Channel", "1"), executor.Model.ConfigurationList.Select(row => (row.Key, row.Value)));
        }

        [Fact]
        public void PointsExportedWhereTheDecimalSeparatorIsACommaImportWithTheirValues()
        {
            var path = Path.Combine(Path.GetTempPath(), $"fenbeza-{Guid.NewGuid():N}.csv");
            var manager = Module(file: path).Resolve<IImportExportManager>();
            try
            {
                InCulture("de-DE", () =>
                {
                    Assert.True(manager.ExportStepPoints(ImmutableList.Create(new FocalWaveformDataRow(0, 1.5f, 20))));
                    Assert.Equal(new[] { (0, 1.5f, 20) }, manager.ImportStepPoints().Select(row => (row.Index, row.FocalPower, row.Time)));

                    Assert.True(manager.ExportAnalogPoints(ImmutableList.Create(new FocalAnalogDataRow(0, 1.5f, 2.5f))));
                    Assert.Equal(new[] { (1.5f, 2.5f) }, manager.ImportAnalogPoints().Select(row => (row.FocalPower, row.Voltage)));
                });
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void DotDecimalInputWhereTheDecimalSeparatorIsACommaKeepsItsValue()
        {
            InCulture("de-DE", () =>
            {
                Assert.Equal("1,5", GeneralModuleUiConstants.DoubleStringToFloatString("1.5"));
                Assert.Equal("1234,5", GeneralModuleUiConstants.DoubleStringToFloatString("1.234,5"));
            });
        }

        [Fact]
        public void OneValuePerLineFileOfWholeRowsImportsWithoutAPaddingRow()
        {
            var path = Path.Combine(Path.GetTempPath(), $"fenbeza-{Guid.NewGuid():N}.txt");
            File.WriteAllLines(path, Enumerable.Range(0, 16).Select(value => value.ToString()));
            try
            {
                var rows = Module(file: path).Resolve<IImportExportManager>().ImportEepromDataFile();

                Assert.Equal(new[] { 0, 8 }, rows.Select(row => row.Index));
                Assert.Equal(Enumerable.Range(0, 16).Select(value => (byte)value), rows.SelectMany(row => row.Bytes));
            }
            finally
            {
                File.Delete(path);
            }
        }

        public class MemoryModel() : AbstractEepromReadWriteModel(new ActionButtonContextMenuItem[0],
            new ObservableCollection<EepromDataRow>(), new ObservableCollection<EepromDataRow>(), false, true, 0, 10, 0, 0, true);

        /// <summary>
        /// A device holding 0..47 of which the EEPROM's first 32 bytes are used, read 16 bytes a
        /// message in rows of 8; it answers every read with the length asked for.
        /// </summary>
        public class MemoryExecutor() : AbstractGeneralEepromReadWriteExecutor<MemoryModel>(32, 8, 0, 16)
        {
            public readonly byte[] Memory = Enumerable.Range(0, 48).Select(i => (byte)i).ToArray();
            public readonly List<(int Index, byte[] Bytes)> Writes = new();
            public bool Disconnected;

            public override void PostConstructor() => TriggerModelChanged(new MemoryModel());
            protected override byte[] GetEepromBytes(int currentIndex, int length) =>
                Disconnected ? throw new IOException("Device is disconnected") : Memory.Skip(currentIndex).Take(length).ToArray();
            public override bool IsEepromCrcValid(IList<byte> eepromData) => true;
            protected override void DispatchChangeEepromDataAction(List<EepromDataRow> eepromData) => Model.EepromData = new(eepromData);
            protected override void UpdateEepromCrc(IEepromStructure eepromStructure) { }
            protected override void SetEepromBytes(int index, byte[] bytes) => Writes.Add((index, bytes));
            protected override void ReparseEeprom() { }
            public override void ToggleSettingsVisible() { }
            public override List<EepromDataRow> GetEepromDataWithUpdatedCrcAfterWrite() => null;
            public override void LockEepromWriting() { }
            public override void UnlockEepromWriting() { }
            public override void WriteNewEepromValuesWithCrc(bool isCrcUpdate) { }
            public void Write() => WriteValues();
        }

        private static bool ReadFinishes(MemoryExecutor executor, int startIndex, int numberOfRows)
        {
            var finished = new ManualResetEventSlim();
            executor.OnModelChange += model => { if (model.IsRwFinished) finished.Set(); };
            executor.ReadEeprom(startIndex, numberOfRows);
            return finished.Wait(3000);
        }

        [Fact]
        public void EepromReadNearTheEndStopsThereAndAFailedReadFinishesWithANotice()
        {
            var executor = new MemoryExecutor();
            executor.PostConstructor();

            Assert.True(ReadFinishes(executor, 24, 4));
            Assert.Equal(new[] { 24 }, executor.Model.RenderedEepromData.Select(row => row.Index));

            var notes = new ConcurrentQueue<string>();
            executor.ShowNotificationEvent += (text, type, ms) => notes.Enqueue(text);
            executor.Disconnected = true;
            Assert.True(ReadFinishes(executor, 0, 4));
            Assert.Equal(new[] { "Device is disconnected" }, notes);
        }

        [Fact]
        public void EepromRowsFromANonZeroStartAreWrittenBackAtTheirAddresses()
        {
            var executor = new MemoryExecutor();
            executor.PostConstructor();
            executor.Model.EepromData = new(new[]
            {
                new EepromDataRow(16, new byte[] { 1, 2, 3, 4, 5, 6, 7, 8 }),
                new EepromDataRow(24, new byte[] { 9, 10, 11, 12, 13, 14, 15, 16 }),
            });

            executor.Write();

            var write = Assert.Single(executor.Writes);
            Assert.Equal(16, write.Index);
            Assert.Equal(Enumerable.Range(1, 16).Select(value => (byte)value), write.Bytes);
        }
    }
}
