/*
 * Code-behind for the recovery widget view; it only loads the XAML.
 */
using System.Windows.Controls;
using System.Windows;

namespace BelnoVia.Mvvm.Views;

public partial class RecoveryWidgetView : UserControl
{
    public RecoveryWidgetView()
    {
        InitializeComponent();
    }
}
