/*
 * Widget model that holds a list of conditioning names and the selected one. Both stay null until
 * set, because the constructor assigns nothing.
 */
using System.Collections.Immutable;
using GeneralModuleUi.Mvvm.Module.Model;

namespace MrE2Module.Mvvm.Models.OutputConditioningStage
{
    public class OutputConditioningModel : AbstractWidgetModel
    {
        public ImmutableList<string> Conditionings { get; set; }
        public string SelectedConditioning { get; set; }
        public OutputConditioningModel() : base()
        {
        }
    }
}
