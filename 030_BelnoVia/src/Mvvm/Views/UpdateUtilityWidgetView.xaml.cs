/*
 * Code-behind for the update utility widget view; it only loads the XAML.
 */
using System.Windows.Controls;

namespace BelnoVia.Mvvm.Views;

public partial class UpdateUtilityWidgetView : UserControl
{
    public UpdateUtilityWidgetView()
    {
        InitializeComponent();
    }
}
