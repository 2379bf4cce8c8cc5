// Stands in for LiveCharts.ChartValues<T> and LiveCharts.SeriesCollection: observable collections a chart
// redraws from when they change.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace LiveCharts
{
    public class ChartValues<T> : ObservableCollection<T>
    {
        public ChartValues()
        {
        }

        public ChartValues(IEnumerable<T> values) : base(values)
        {
        }

        /// <summary>Adds all values, then tells observers once that the collection changed.</summary>
        public void AddRange(IEnumerable<T> values)
        {
            foreach (var value in values)
            {
                Items.Add(value);
            }

            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(Count)));
            OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("Item[]"));
            OnCollectionChanged(new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
        }
    }

    /// <summary>The series of one chart.</summary>
    public class SeriesCollection : ObservableCollection<object>
    {
    }
}
