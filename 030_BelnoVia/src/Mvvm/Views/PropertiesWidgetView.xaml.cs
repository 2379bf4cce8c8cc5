using System.Windows.Controls;

namespace BelnoVia.Mvvm.Views
{
    /// <summary>
    ///     Interaction logic for PropertiesWidgetView.xaml.
    /// </summary>
    public partial class PropertiesWidgetView : UserControl
    {
        /// <summary>
        /// The widget only loads its XAML; the property values come from its data context.
        /// </summary>
        public PropertiesWidgetView()
        {
            InitializeComponent();
        }
    }
}
