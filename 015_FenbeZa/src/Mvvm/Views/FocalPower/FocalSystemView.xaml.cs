using System.Windows.Controls;
using ZalvaNex.Device;

namespace FenbeZa.Mvvm.Views.FocalPower;

/// <summary>
/// Interaction logic for FocalSystemView.xaml
/// </summary>
public partial class FocalSystemView : UserControl
{
    /// <summary>
    /// Focal system view, containing the operation mode combo box.
    /// </summary>
    public FocalSystemView()
    {
        InitializeComponent();
    }
}
