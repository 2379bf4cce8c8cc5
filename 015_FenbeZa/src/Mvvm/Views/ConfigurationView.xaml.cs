/*
 * Code-behind for a user control whose constructor only loads the component tree defined in its
 * markup.
 */
using System.Windows.Controls;

namespace FenbeZa.Mvvm.Views
{
    /// <summary>
    /// Interaktionslogik für ConfigurationView.xaml
    /// </summary>
    public partial class ConfigurationView : UserControl
    {
        public ConfigurationView()
        {
            InitializeComponent();
        }
    }
}
