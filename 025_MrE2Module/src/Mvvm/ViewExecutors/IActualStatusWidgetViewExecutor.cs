/*
 * Periodically updated actual-status widget contract. CalculatePolygon builds a list of LiveCharts
 * ObservablePoint values from the double argument deg.
 */
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using LiveCharts.Defaults;
using MrE2Module.Mvvm.Models;
using System.Collections.Generic;

namespace MrE2Module.Mvvm.ViewExecutors
{
    public interface IActualStatusWidgetViewExecutor : IPeriodicModelUpdateWidgetViewExecutor<ActualStatusWidgetModel>
    {
        List<ObservablePoint> CalculatePolygon(double deg);
    }
}
