using System.Windows.Controls;

namespace MrE2Module.Mvvm.Views.InputSignalStage
{
    /// <summary>
    /// Plain view: one control per property or command of its view model.
    /// </summary>
    public partial class InputSignalView : UserControl
    {
        public InputSignalView()
        {
            InitializeComponent();
        }
    }
}
