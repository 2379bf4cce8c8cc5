using System.Windows.Controls;

namespace GeneralXprActuatorsModule.Mvvm.Views
{
    /// <summary>
    /// Plain view of the XPR input-system widget: one control per property or command of its view model.
    /// </summary>
    public partial class InputSystemView : UserControl
    {
        public InputSystemView()
        {
            InitializeComponent();
        }
    }
}
