using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using Xunit;

namespace GeneralModuleUi.Tests
{
    public class GainViewModel : AbstractNotifyDataErrorInfoViewModel<GainViewModel>
    {
        private FloatDataModel _gain = new FloatDataModel(1);

        public GainViewModel() => Rules.AddRange(nameof(GainText), "Gain", 0, 10, x => x._gain.Value);

        public string GainText { get => _gain.Representation; set => SetProperty(ref _gain, value); }

        public bool IsGainValid() => IsValid(nameof(GainText));
    }

    public class NameViewModel : AbstractNotifyDataErrorInfoViewModel<NameViewModel>
    {
        private string _name = "";

        public NameViewModel() => Rules.AddCustom(nameof(Name), x => $"'{x._name}' is longer than 3", x => x._name.Length <= 3);

        public string Name { get => _name; set => SetProperty(ref _name, value, nameof(Name)); }

        public bool IsNameValid() => IsValid(nameof(Name));
    }

    public class ValidationTests
    {
        [Fact]
        public void OutOfRangeInputIsReportedWithTheRangeMessageAndClearedWhenBackInRange()
        {
            var viewModel = new GainViewModel();

            viewModel.GainText = "12";
            Assert.False(viewModel.IsGainValid());
            Assert.Equal(new object[] { "Gain must be in the range < 0; 10 >" }, viewModel.GetErrors(nameof(GainViewModel.GainText)));

            viewModel.GainText = "5";
            Assert.True(viewModel.IsGainValid());
            Assert.Equal("5", viewModel.GainText);
        }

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
    }
}
