/*
 * Shows EEPROM contents as key/value string pairs, reading the EEPROM once after registration and
 * again whenever ReadoutCommand runs, with the view executor answering through
 * OnViewExecutorChange.
 */
using GeneralModuleUi.Mvvm.Module.ViewModel;
using MrE2Module.Mvvm.Models;
using MrE2Module.Mvvm.ViewExecutors;
using Prism.Commands;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Windows.Input;

namespace MrE2Module.Mvvm.ViewModels
{
    public class EepromKeyValueViewModel : AbstractWidgetViewModel<IEepromKeyValueViewExecutor, EepromKeyValueModel, EepromKeyValueViewModel>
    {
        public ICommand ReadoutCommand { get; set; }

        public EepromKeyValueViewModel()
        {
            ReadoutCommand = new DelegateCommand(() => ViewExecutorModule.ReadoutEeprom());
        }

        public override void OnViewExecutorChange(EepromKeyValueModel model)
        {
            // Writes the backing field and raises the notification by hand, so the view re-reads
            // EepromPairs even where SetProperty might treat the value as unchanged.
            _eepromPairs = model.EepromPairs;
            RaisePropertyChanged(nameof(EepromPairs));
        }

        public override void PostRegistration() => ViewExecutorModule.ReadoutEeprom();

        private ImmutableList<KeyValuePair<string, string>> _eepromPairs;
        public ImmutableList<KeyValuePair<string, string>> EepromPairs
        {
            get => _eepromPairs;
            set => SetProperty(ref _eepromPairs, value);
        }
    }
}
