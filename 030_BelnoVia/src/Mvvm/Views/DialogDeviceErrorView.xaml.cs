/*
 * Code-behind for the device error dialog view; it only loads the XAML.
 */
using System.Windows.Controls;

namespace BelnoVia.Mvvm.Views;

public partial class DialogDeviceErrorView : UserControl
{
    public DialogDeviceErrorView()
    {
        InitializeComponent();
    }
}
