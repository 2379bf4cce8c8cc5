using System.Windows.Controls;

namespace BelnoVia.Mvvm.Views;

/// <summary>
///  Interaction logic for UnknownProductSelectionDialogView.xaml
/// </summary>
public partial class UnknownProductSelectionDialogView : UserControl
{
    /// <summary>
    /// The view only loads its XAML; the product choice is handled through bindings, not here.
    /// </summary>
    public UnknownProductSelectionDialogView()
    {
        InitializeComponent();
    }
}
