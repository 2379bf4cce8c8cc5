using System.Windows.Controls;

namespace XprDriverModule.Mvvm.Views
{
    /// <summary>
    /// Shows the temperature the view model polls from the board.
    /// </summary>
    public partial class TemperatureSensorView : UserControl
    {
        public TemperatureSensorView()
        {
            InitializeComponent();
        }
    }
}
