using System.Windows.Controls;

namespace MrE2Module.Mvvm.Views.InputConditioningStage
{
    /// <summary>
    /// Plain view: one control per property or command of its view model.
    /// </summary>
    public partial class InputConditioningView : UserControl
    {
        public InputConditioningView()
        {
            InitializeComponent();
        }
    }
}
