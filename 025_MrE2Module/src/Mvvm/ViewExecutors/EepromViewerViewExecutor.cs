/*
 * Builds OxyPlot models for an EEPROM viewer. The main graph is a 100×100 heat map of a linear
 * gradient with five concentric circles drawn over it. A second model is a color bar with a
 * right-hand value axis. PostConstructor fills the model with a fixed temperature list, the graph
 * built with isX false, and the color bar. ToggleXAxis builds the graph for the opposite
 * orientation and dispatches it with a fresh color bar and the widget id. The model's IsXAxis flag
 * is not changed here.
 */
using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using MrE2Module.Mvvm.Models;
using MrE2Module.Redux.Actions;
using OxyPlot.Annotations;
using OxyPlot.Axes;

using OxyPlot;
using OxyPlot.Series;

using System.Collections.Immutable;

namespace MrE2Module.Mvvm.ViewExecutors
{
    public class EepromViewerViewExecutor :
        AbstractWidgetViewExecutor<EepromViewerModel>,
        IEepromViewerViewExecutor
    {


        /// <summary>
        /// Reads the current IsXAxis, so the dispatched graph always has the orientation opposite
        /// to the one the model reports.
        /// </summary>
        public void ToggleXAxis()
        {
            // Dispatch new axis type
            Dispatch(new ToggleEepromViewerXAxisAction(CreateNormalDistributionModel(!Model.IsXAxis),CreateColorBarModel(),WidgetId));
        }

        private static PlotModel CreateNormalDistributionModel(bool isX)
        {
            // create raw picture
            var plotModel1 = CreatePlotModel(GetEepromDataGraph(isX));

            // Circles are centred at (50,50) in the 0–99 data range. Diameters are in data units,
            // so the 100-wide circle spans the whole map.
            var diameters = new int[] { 15, 30, 50, 75, 100 };
            foreach (var diameter in diameters)
            {
                plotModel1.Annotations.Add(new EllipseAnnotation
                {
                    //  x                  y
                    // negative ^          ^positive
                    // defines: up,down,left,right
                    X = 50, // left  right
                    Y = 50, // up    down
                    Width = diameter, // x
                    Height = diameter, // y
                    Fill = OxyColors.Transparent,
                    Stroke = OxyColors.Black,
                    StrokeThickness = 2
                });
            }

            return plotModel1;
        }

        private static HeatMapSeries GetHeatMapSeries(double[,] data)
        {
            // Maps array indices 0–99 linearly onto coordinates 0–99, so each cell sits at its own
            // index.
            return new HeatMapSeries
            {
                X0 = 0,
                X1 = 99,
                Y0 = 0,
                Y1 = 99,
                Interpolate = true,
                RenderMethod = HeatMapRenderMethod.Bitmap,
                Data = data
            };
        }
         
        /*
        Die erste Koordinate ist die vertikale Koordinate und die zweite Koordinate ruft die horizontale Koordinate auf.
        z [1,2] - 1. Zeile 2. Spalte
        z [2,1] - 2. Zeile 1. Spalte

        y-Achse: 1. Zeile
        x-Achse: 1. Spalte
         */

        private static double[,] GetEepromDataGraph(bool isX)
        {
            // Values run from 100 down to 1. With isX true, gradients[y,x] = 100 - y, so the first
            // index decides the value: row 0 is all 100 and row 99 is all 1. With isX false, the
            // same value is written to gradients[x,y], so the second index decides it instead.
            var gradients = new double[100, 100];

            // Prepare graph
            for (var y = 0; y < 100; y++)
            {
                for (var x = 0; x < 100; x++)
                {
                    if (isX)
                    {
                        gradients[y, x] = 100 - y; // ↓
                    }
                    else
                    {
                        gradients[x, y] = 100 - y; // ↓
                    }
                }
            }

            return gradients;
        }

        private double[,] GetEepromDataBar()
        {
            // Two identical rows, where each value equals its second index (0–99), give a
            // horizontal gradient strip.
            var gradients = new double[2, 100];
            
            // Prepare bar
            for (var y = 0; y < 2; y++)
            {
                for (var x = 0; x < 100; x++)
                {
                    gradients[y, x] = x;
                }
            }

            return gradients;
        }

        private static PlotModel CreatePlotModel(double[,] data)
        {
            // Prepare plot
            var plotModel = new PlotModel();

            // Each plot gets its own LinearColorAxis, so the colors come from that plot's own
            // value range.
            plotModel.Axes.Add(new LinearColorAxis());

            // Add data
            plotModel.Series.Add(GetHeatMapSeries(data));

            return plotModel;
        }

        private PlotModel CreateColorBarModel()
        {
            
            // create bar picture
            var plotModel2 = CreatePlotModel(GetEepromDataBar());

            // show axis
            var axis = new LinearAxis { Position = AxisPosition.Right };
            // Adds a numeric scale on the right side of the bar.
            plotModel2.Axes.Add(axis);
            return plotModel2;
        }

        public override void PostConstructor()
        {
            var model = new EepromViewerModel();
            
            // The selected temperature is set to the first entry of the list.
            model.Temperatures = ImmutableList.Create(33.0, 32.0, 31.0, 30.0, 29.0, 28.0, 27.0);
            model.SelectedTemperature = 33;
            
            // Add data
            model.ModelGraph = CreateNormalDistributionModel(false);
            model.ModelColorBar = CreateColorBarModel();
            // Matches the orientation the graph was built with above, so the first ToggleXAxis
            // builds the isX true graph.
            model.IsXAxis = false;

            Model = model;
        }
    }
}
