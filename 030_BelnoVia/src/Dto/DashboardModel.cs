/*
 * Holds one dashboard's widget wrappers, header, id and size for data binding. Every settable
 * property writes through SetProperty, which stores the value and raises PropertyChanged with the
 * property's name only when the value differs. Id has no setter and keeps the value the
 * constructor gave it.
 */
using BelnoVia.Mvvm.ViewModel;
using LorsaLix.Dtos;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace BelnoVia.Dto
{
    public class DashboardModel: AbstractCopy<DashboardModel>, INotifyPropertyChanged
    {
        /// <summary>
        /// Fills the backing fields directly, so building a model raises no PropertyChanged.
        /// </summary>
        public DashboardModel(ObservableCollection<WidgetWrapperViewModel> widgetsList, string header, long id, double width, double height)
        {
            _widgetsList = widgetsList;
            _header = header;
            Id = id;
            _width = width;
            _height = height;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        private ObservableCollection<WidgetWrapperViewModel> _widgetsList;
        public ObservableCollection<WidgetWrapperViewModel> WidgetsList 
        {
            get
            {
                return _widgetsList;
            }
            set
            {
                SetProperty(ref _widgetsList, value);
            }
        }

        private string _header;
        public string Header
        {
            get
            {
                return _header;
            }
            set
            {
                SetProperty(ref _header, value);
            }
        }

        public long Id { get; }

        private double _width;
        public double Width
        {
            get
            {
                return _width;
            }

            set
            {
                SetProperty(ref _width, value);
            }
        }

        private double _height;
        public double Height
        {
            get
            {
                return _height;
            }

            set
            {
                SetProperty(ref _height, value);
            }
        }

        /// <summary>
        /// Uses object.Equals, so setting Width from 300.0 to 300.0 returns early. A different
        /// collection instance with the same items still raises, since collections compare by
        /// reference. CallerMemberName supplies the calling setter's name, such as "Width".
        /// </summary>
        private void SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (Equals(storage, value)) 
            { 
                return; 
            }
            storage = value;

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
