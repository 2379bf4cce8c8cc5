using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using Xunit;

namespace GeneralModuleUi.Tests
{
    public class NameViewModel : AbstractNotifyDataErrorInfoViewModel<NameViewModel>
    {
        private string _name = "";

        public NameViewModel() => Rules.AddCustom(nameof(Name), x => $"'{x._name}' is longer than 3", x => x._name.Length <= 3);

        public string Name { get => _name; set => SetProperty(ref _name, value, nameof(Name)); }

        public bool IsNameValid() => IsValid(nameof(Name));
    }

    public class SliderViewModel : AbstractWidgetRealTimeSliderViewModel<PollingExecutor, LampModel, SliderViewModel>
    {
        public override void OnViewExecutorChange(LampModel model) { }

        public Task Set(FloatDataModel data, Action setTask) => SetWhenAvailable(data, setTask);
    }

    /// <summary>The 32-byte memory of <see cref="MemoryExecutor" />, where nothing from byte 16 on can be read.</summary>
    public class HalfReadableMemoryExecutor : MemoryExecutor
    {
        protected override byte[] GetEepromBytes(int currentIndex, int length) =>
            currentIndex >= 16 ? null : base.GetEepromBytes(currentIndex, length);
    }

    public class GeneralModuleUiMendsTests43
    {
        [Fact]
        public void ErrorsHandedOutEarlierKeepTheirTextWhenTheRuleIsEvaluatedAgain()
        {
            var viewModel = new NameViewModel();
            viewModel.Name = "abcd";
            Assert.False(viewModel.IsNameValid());
            var earlier = viewModel.GetErrors(nameof(NameViewModel.Name));

            viewModel.Name = "abcdef";
            Assert.False(viewModel.IsNameValid());

            Assert.Equal(new object[] { "'abcd' is longer than 3" }, earlier);
            Assert.Equal(new object[] { "'abcdef' is longer than 3" }, viewModel.GetErrors(nameof(NameViewModel.Name)));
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
