using System.Windows.Controls;

namespace MrE2Module.Mvvm.Views
{
    /// <summary>
    /// Plain view: one control per property or command of its view model.
    /// </summary>
    public partial class EepromViewer : UserControl
    {
        public EepromViewer()
        {
            InitializeComponent();
        }
    }
}
