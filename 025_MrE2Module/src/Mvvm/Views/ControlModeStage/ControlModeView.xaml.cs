using System.Windows.Controls;

namespace MrE2Module.Mvvm.Views.ControlModeStage
{
    /// <summary>
    /// Plain view: one control per property or command of its view model.
    /// </summary>
    public partial class ControlModeView : UserControl
    {
        public ControlModeView()
        {
            InitializeComponent();
        }
    }
}
