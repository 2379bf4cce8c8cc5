using System.Windows.Controls;

namespace BelnoVia.Mvvm.Views
{

    /// <summary>
    ///     Interaction logic for MenuDrawer.xaml.
    /// </summary>
    public partial class MenuDrawer : UserControl
    {
        /// <summary>
        /// The drawer only loads its XAML; menu actions are bound in the markup.
        /// </summary>
        public MenuDrawer()
        {
            InitializeComponent();
        }
    }
}
