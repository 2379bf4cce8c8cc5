/*
 * Widget model state for a plot view: an axis toggle, a selected temperature with its list of
 * temperatures, and two OxyPlot models. The constructor sets none of these.
 */
using System.Collections.Immutable;
using GeneralModuleUi.Mvvm.Module.Model;
using OxyPlot;

namespace MrE2Module.Mvvm.Models
{
    public class EepromViewerModel : AbstractWidgetModel
    {
        public bool IsXAxis { get; set; }
        public double SelectedTemperature { get; set; }
        public ImmutableList<double> Temperatures { get; set; }
        public PlotModel ModelGraph { get; set; }
        public PlotModel ModelColorBar { get; set; }

        public EepromViewerModel() : base()
        {
        }
    }
}
