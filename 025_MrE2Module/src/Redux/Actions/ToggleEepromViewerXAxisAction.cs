/*
 * Carries references to two OxyPlot models, the graph and its colour bar, so the handler works on
 * the live plot objects; unlike most actions, the widget id comes last.
 */
using GeneralModuleUi.Dto;
using GeneralModuleUi.Redux;
using OxyPlot;

namespace MrE2Module.Redux.Actions
{
    public class ToggleEepromViewerXAxisAction : IWidgetAction
    {
        public PlotModel ModelGraph { get; set; }
        public PlotModel ModelColorBar { get; set; }
        public WidgetId WidgetId { get; set; }

        public ToggleEepromViewerXAxisAction(PlotModel modelGraph, PlotModel modelColorBar, WidgetId widgetId)
        {
            ModelGraph = modelGraph;
            ModelColorBar = modelColorBar;
            WidgetId = widgetId;
        }
    }
}
