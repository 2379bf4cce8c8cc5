/*
 * Editing state for arbitrary-vector data shown in the UI. It holds two coordinate collections,
 * chart points, paging counters, visibility flags and a save flag.
 */
using System.Collections.ObjectModel;
using System.Windows;
using LiveCharts;
using LiveCharts.Defaults;

namespace MrE2Module.Mvvm.Models.InputSignalStage
{
    public class ArbitraryVectorValuesEdit
    {
        /// <summary>
        /// Starts with empty collections, a collapsed progress indicator, a hidden editor, all
        /// counters at zero and SaveNotInProgress set to true, so the view begins idle.
        /// </summary>
        public ArbitraryVectorValuesEdit()
        {
            AxisCoordinates = new ObservableCollection<CoordinateDto>();
            RenderedAxisCoordinates = new ObservableCollection<CoordinateDto>();
            VectorPoints = new ChartValues<ObservablePoint>();
            ProgressVisibility = Visibility.Collapsed;
            ArbitraryVectorEditVisible = false;
            VectorValuesPageOffset = 0;
            VectorValuesRowsPerPage = 0;
            NumberOfRows = 0;
            SaveNotInProgress = true;
        }

        public ObservableCollection<CoordinateDto> AxisCoordinates { get; set; }
        public Visibility ProgressVisibility { get; set; }
        public bool ArbitraryVectorEditVisible { get; set; }
        public ChartValues<ObservablePoint> VectorPoints { get; set; }
        public int VectorValuesPageOffset { get; set; }
        public int VectorValuesRowsPerPage { get; set; }
        /// <summary>
        /// This is separate from AxisCoordinates. Both start empty, and nothing here keeps them in
        /// sync.
        /// </summary>
        public ObservableCollection<CoordinateDto> RenderedAxisCoordinates { get; set; }
        public int NumberOfRows { get; set; }
        public bool SaveNotInProgress { get; set; }
    }
}
