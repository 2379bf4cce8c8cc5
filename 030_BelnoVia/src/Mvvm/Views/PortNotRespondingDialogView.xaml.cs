/*
 * Code-behind for the port-not-responding dialog view; it only loads the XAML.
 */
using System.Windows.Controls;

namespace BelnoVia.Mvvm.Views;

public partial class PortNotRespondingDialogView : UserControl
{
    public PortNotRespondingDialogView()
    {
        InitializeComponent();
    }
}
