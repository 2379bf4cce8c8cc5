/*
 * Code-behind for the yes/no decision dialog view; it only loads the XAML.
 */
using System.Windows.Controls;

namespace BelnoVia.Mvvm.Views;

public partial class DialogDecisionYesNoView : UserControl
{
    public DialogDecisionYesNoView()
    {
        InitializeComponent();
    }
}
