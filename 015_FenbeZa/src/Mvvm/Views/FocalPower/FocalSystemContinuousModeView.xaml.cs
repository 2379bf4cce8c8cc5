using System.Windows.Controls;

namespace FenbeZa.Mvvm.Views.FocalPower;

/// <summary>
/// Interaction logic for FocalSystemContinuousModeView.xaml
/// </summary>
public partial class FocalSystemContinuousModeView : UserControl
{
    /// <summary>
    /// Continuous mode view, showing an empty grid.
    /// </summary>
    public FocalSystemContinuousModeView()
    {
        InitializeComponent();
    }
}
