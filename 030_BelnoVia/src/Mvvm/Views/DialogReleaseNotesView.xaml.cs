/*
 * Code-behind for the release notes dialog view; it only loads the XAML.
 */
using System.Windows.Controls;

namespace BelnoVia.Mvvm.Views;

public partial class DialogReleaseNotesView : UserControl
{
    public DialogReleaseNotesView()
    {
        InitializeComponent();
    }
}
