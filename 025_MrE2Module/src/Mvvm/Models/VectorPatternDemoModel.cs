/*
 * Widget model whose only state is a public field that says whether the demo has started.
 */
using GeneralModuleUi.Mvvm.Module.Model;

namespace MrE2Module.Mvvm.Models
{
    public class VectorPatternDemoModel : AbstractWidgetModel
    {
        public bool DemoStarted;

        public VectorPatternDemoModel(bool demoStarted) : base()
        {
            DemoStarted = demoStarted;
        }
    }
}
