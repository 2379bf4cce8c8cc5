using System.Windows.Controls;

namespace MrE2Module.Mvvm.Views.OutputConditioningStage
{
    /// <summary>
    /// Plain view: one control per property or command of its view model.
    /// </summary>
    public partial class OutputConditioningView : UserControl
    {
        public OutputConditioningView()
        {
            InitializeComponent();
        }
    }
}
