using System.Windows.Controls;

namespace MrE2Module.Mvvm.Views.OutputStage
{
    /// <summary>
    /// Plain view: one control per property or command of its view model.
    /// </summary>
    public partial class OutputSignalView : UserControl
    {
        public OutputSignalView()
        {
            InitializeComponent();
        }
    }
}
