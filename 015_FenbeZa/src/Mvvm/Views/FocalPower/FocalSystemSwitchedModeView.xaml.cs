using System.Windows.Controls;

namespace FenbeZa.Mvvm.Views.FocalPower;

/// <summary>
/// Interaction logic for FocalSystemSwitchedModeView.xaml
/// </summary>
public partial class FocalSystemSwitchedModeView : UserControl
{
    /// <summary>
    /// Switched mode view, showing an empty grid.
    /// </summary>
    public FocalSystemSwitchedModeView()
    {
        InitializeComponent();
    }
}
