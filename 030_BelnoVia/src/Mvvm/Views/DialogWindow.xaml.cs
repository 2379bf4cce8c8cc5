using System.Windows;

namespace BelnoVia.Mvvm.Views
{
    /// <summary>
    ///     Interaction logic for DialogWindow.xaml
    /// </summary>
    public partial class DialogWindow : Window
    {
        /// <summary>
        /// Host window for dialogs; content and behaviour come from its XAML and bindings.
        /// </summary>
        public DialogWindow()
        {
            InitializeComponent();
        }
    }
}
