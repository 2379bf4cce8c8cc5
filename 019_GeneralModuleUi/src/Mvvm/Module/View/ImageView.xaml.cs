/*
 * Code-behind for an image user control that only loads its XAML.
 */
using System.Windows.Controls;

namespace GeneralModuleUi.Mvvm.Module.View
{
    public partial class ImageView : UserControl
    {
        public ImageView()
        {
            InitializeComponent();
        }
    }
}
