using System.Collections.Generic;
using System.Linq;
using EepromDecodersModule.Dto;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using GeneralXprActuatorsModule.Mvvm.Models;

namespace GeneralXprActuatorsModule.Mvvm.ViewModels
{
    /// <summary>
    /// The EEPROM rows of the base view model, with the values decoded from the last full image.
    /// </summary>
    public abstract class AbstarctXprEepromReadWriteViewModel<TViewExecutor, TModel, TViewModel>
        : AbstractEepromReadWriteViewModel<TViewExecutor, TModel, TViewModel>
        where TViewExecutor : IGeneralEepromReadWriteViewExecutor<TModel>
        where TModel : AbstractXprEepromReadWriteModel
        where TViewModel : AbstractWidgetViewModel<TViewExecutor, TModel, TViewModel>
    {
        private List<EepromValue> _decodedValues = new();
        private bool _isCrcSupported;

        public List<EepromValue> DecodedValues
        {
            get => _decodedValues;
            set => SetProperty(ref _decodedValues, value);
        }

        public bool IsCrcSupported
        {
            get => _isCrcSupported;
            set => SetProperty(ref _isCrcSupported, value);
        }

        public override void OnViewExecutorChange(TModel model)
        {
            base.OnViewExecutorChange(model);
            IsCrcSupported = model.IsCrcSupported;
            var decodedValues = model.DecodedEeprom?.Values.ToList() ?? new List<EepromValue>();
            if (!decodedValues.SequenceEqual(DecodedValues))
                DecodedValues = decodedValues;
        }
    }
}
