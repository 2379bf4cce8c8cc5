using System.Windows.Controls;

namespace BelnoVia.Mvvm.Views
{
    /// <summary>
    ///     Interaction logic for DialogAboutView.xaml
    /// </summary>
    public partial class DialogAboutView : UserControl
    {
        /// <summary>
        /// The view only loads its XAML; the dialog content is supplied by the bound view model.
        /// </summary>
        public DialogAboutView()
        {
            InitializeComponent();
        }
    }
}
