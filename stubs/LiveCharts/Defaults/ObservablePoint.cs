// Stands in for LiveCharts.Defaults.ObservablePoint: an X/Y chart point that reports changes.
using System.ComponentModel;

namespace LiveCharts.Defaults
{
    public class ObservablePoint : INotifyPropertyChanged
    {
        private double _x;
        private double _y;

        public ObservablePoint()
        {
        }

        public ObservablePoint(double x, double y)
        {
            _x = x;
            _y = y;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public double X
        {
            get => _x;
            set
            {
                _x = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(X)));
            }
        }

        public double Y
        {
            get => _y;
            set
            {
                _y = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Y)));
            }
        }
    }
}
