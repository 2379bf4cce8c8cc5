/*
 * Periodically reads the actual status from the device controller registered for this widget's
 * electronic id, copies the mirror temperature, output-stage currents, optical feedback and angles
 * into the model, and propagates the change. The base class receives the read interval through the
 * constructor and drives PeriodicUpdateModel. CalculatePolygon is a separate helper that returns
 * points on the unit circle.
 */
using System.Collections.Generic;
using LiveCharts.Defaults;
using MrE2Module.Holders;
using MrE2Module.Mvvm.Models;
using MrE2Module.Utils;
using GeneralModuleUi.Mvvm.Module.Model;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using LiveCharts;
using MrE2ModuleSdk.Device;
using Unity;
using Math = System.Math;

namespace MrE2Module.Mvvm.ViewExecutors
{
    public class ActualStatusWidgetViewExecutor : AbstractPeriodicModelUpdateWidgetViewExecutor<ActualStatusWidgetModel>,
        IActualStatusWidgetViewExecutor
    {
        private IMrE2ForMr15Dash30DeviceControllerHolder _productControllersHolder;

        [Dependency]
        public IMrE2ForMr15Dash30DeviceControllerHolder ProductControllersHolder
        {
            set => _productControllersHolder = value;
        }

        public override void PostConstructor()
        {
            // Starts with no context-menu items and zeros so the view has values before the first
            // read; PeriodicUpdateModel writes into this same instance rather than replacing it.
            Model = new ActualStatusWidgetModel(new ActionButtonContextMenuItem[0], 0, 0f, 0f, 0f, 0f, 0f, 0f);
        }

        public ActualStatusWidgetViewExecutor() : base(MrE2Constants.ActualStatusReadInterval)
        {
            
        }

        protected override void PeriodicUpdateModel()
        {
            // The controller is looked up on every update, keyed by this widget's electronic id.
            var actualStatusDto = _productControllersHolder.GetController(WidgetId.ElectronicId).ReadActualStatus();
            
            Model.MirrorTemperature = actualStatusDto.TemperatureDevice;
            Model.OutputStageCurrentX = actualStatusDto.OutputStageCurrentX;
            Model.OutputStageCurrentY = actualStatusDto.OutputStageCurrentY;
            Model.OutputOpticalFeedbackX = actualStatusDto.OutputOpticalFeedbackX;
            Model.OutputOpticalFeedbackY = actualStatusDto.OutputOpticalFeedbackY;
            Model.OutputAngleX = actualStatusDto.OutputAngleX;
            Model.OutputAngleY = actualStatusDto.OutputAngleY;
            
            // Propagated once, after all seven fields are set.
            PropagateModelChange(Model);
        }

        /// <summary>
        /// Converts deg to radians, adds (1,0), then steps around the circle by that angle up to
        /// 2π. For deg = 90, the steps are π/2, π, 3π/2 and 2π, which give (0,1), (-1,0), (0,-1)
        /// and about (1,0).
        /// </summary>
        public List<ObservablePoint> CalculatePolygon(double deg)
        {
            var pointsList = new List<ObservablePoint>();
            var radDeg = deg / 180 * Math.PI;

            // Fill the list with scale points
            pointsList.Add(new ObservablePoint(1,0));
            // Fill the list with scale points
            for (var angleInRad = radDeg;angleInRad <= 2.0 * Math.PI;angleInRad += radDeg)
            {
                var y = Math.Cos(angleInRad);
                var x = Math.Sin(angleInRad);
                // The first coordinate is the cosine and the second is the sine.
                pointsList.Add(new ObservablePoint(y, x));
            }

            return pointsList;
            
        }
    }
}
