using System.Windows.Controls;

namespace FenbeZa.Mvvm.Views;

/// <summary>
/// Interaction logic for TemperatureSensorView.xaml
/// </summary>
public partial class TemperatureSensorView : UserControl
{
    /// <summary>
    /// Temperature sensor view, showing an empty grid.
    /// </summary>
    public TemperatureSensorView()
    {
        InitializeComponent();
    }
}
