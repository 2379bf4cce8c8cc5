/*
 * Code-behind for the add-electronics dialog view; it only loads the XAML.
 */
using System.Windows.Controls;

namespace BelnoVia.Mvvm.Views;

public partial class AddElectronicsDialogView : UserControl
{
    public AddElectronicsDialogView()
    {
        InitializeComponent();
    }
}
