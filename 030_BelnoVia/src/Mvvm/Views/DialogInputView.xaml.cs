/*
 * Code-behind for a user control; it only loads its XAML markup.
 */
using System.Windows.Controls;

namespace BelnoVia.Mvvm.Views
{
    public partial class DialogInputView : UserControl
    {
        public DialogInputView()
        {
            InitializeComponent();
        }
    }
}
