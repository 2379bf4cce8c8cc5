/*
 * View model for a lens EEPROM. It holds the decoded EEPROM structure, the column headers taken
 * from it and the temperature chart series. Before base registration runs, the row count is worked
 * out from the executor's rounded EEPROM size. When the model arrives with a different decoded
 * structure, the view is first given an empty structure and then the model's.
 */
using System.Collections.Generic;
using System.Linq;
using EepromDecodersModule.EepromDecoders;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using GeneralLensesModule.Mvvm.Models;
using GeneralLensesModule.Mvvm.ViewExecutors;
using GeneralLensesModule.Utils;
using LiveCharts;
using LiveCharts.Defaults;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Unity;

namespace GeneralLensesModule.Mvvm.ViewModels
{
    public abstract class AbstractLensEepromReadWriteViewModel<TViewExecutor, TModel, TViewModel> : AbstractEepromReadWriteViewModel<TViewExecutor, TModel, TViewModel>
      where TViewExecutor : ILensEepromReadWriteViewExecutor<TModel>
      where TModel : AbstractLensEepromReadWriteModel
      where TViewModel : AbstractWidgetViewModel<TViewExecutor, TModel, TViewModel>
    {
        private LensEepromStructure _decodedEeprom;

        private List<ChartValues<ObservablePoint>> _temperatureSeriesChartList;

        private List<string> _seriesPointColumnNames;

        public LensEepromStructure DecodedEeprom
        {
            get => _decodedEeprom;
            set
            {
                // Each assignment also tries to rebuild the column headers from the new structure.
                SetProperty(ref _decodedEeprom, value);
                GetColumnHeaders();
            }
        }

        private void GetColumnHeaders()
        {
            // The headers come from the first measurement point of the first temperature series.
            // If there is no structure, series or point, the earlier headers stay.
            var eepromValuesList = _decodedEeprom?
                .TemperatureSeries
                .FirstOrDefault()?
                .MeasurementSeriesPoints?
                .FirstOrDefault();

            if (eepromValuesList != null)
            {
                var headers = new List<string>();
                // Only the first two value names become headers; a point with fewer values gives
                // fewer headers.
                foreach (var value in eepromValuesList.Take(2))
                {
                    headers.Add(value.Name);
                }

                SeriesPointColumnNames = headers;
            }
        }

        public List<string> SeriesPointColumnNames
        {
            get => _seriesPointColumnNames;
            set => _seriesPointColumnNames = value;
        }

        public List<ChartValues<ObservablePoint>> TemperatureSeriesChartList
        {
            get => _temperatureSeriesChartList;
            set => SetProperty(ref _temperatureSeriesChartList, value);
        }

        public override void PostRegistration()
        {
            // For example, 112 bytes with 16-byte rows gives 7 rows. The count is set before
            // base.PostRegistration runs.
            NumberOfRows = ViewExecutorModule.GetNumberOfBytesInEeprom() / GeneralLensesModuleConstants.Eeprom.BytesPerRow;

            base.PostRegistration();
        }

        public override void OnViewExecutorChange(TModel model)
        {
            base.OnViewExecutorChange(model);

            // This compares references, so an equal structure in a new object still counts as a
            // change.
            if (DecodedEeprom != model.DecodedEeprom)
            {
                // The empty structure has no temperature series, so this step leaves the headers
                // as they are; the next line then sets the model's structure, which may be null.
                DecodedEeprom = new LensEepromStructure(new List<EepromDecodersModule.Dto.EepromValue>(),
                                                         new List<TemperatureSeries>());
                DecodedEeprom = model.DecodedEeprom;
            }
        }
    }
}
