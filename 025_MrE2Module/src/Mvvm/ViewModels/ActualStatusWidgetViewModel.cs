/*
 * Copies live status readings from the view executor's model into bindable properties and keeps
 * chart series for plotting the output angle. The view executor pushes models through
 * OnViewExecutorChange, which copies a value only when it differs from the shown one; each X/Y
 * pair of optical feedback and angle is updated together. PostRegistration starts model updates
 * and builds the fixed axis lines and unit circle. Closing the widget stops those updates and
 * reopening it restarts them.
 */
using MrE2Module.Mvvm.Models;
using MrE2Module.Mvvm.ViewExecutors;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using LiveCharts;
using LiveCharts.Defaults;
using System;

namespace MrE2Module.Mvvm.ViewModels
{
    public class ActualStatusWidgetViewModel : AbstractWidgetViewModel<IActualStatusWidgetViewExecutor, ActualStatusWidgetModel, ActualStatusWidgetViewModel>
    {
        private int _mirrorTemperature;
        public int MirrorTemperature
        {
            get => _mirrorTemperature;
            set => SetProperty(ref _mirrorTemperature, value);
        }

        private float _outputStageCurrentX;
        public float OutputStageCurrentX
        {
            get => _outputStageCurrentX;
            set => SetProperty(ref _outputStageCurrentX, value);
        }
        private float _outputStageCurrentY;
        public float OutputStageCurrentY
        {
            get => _outputStageCurrentY;
            set => SetProperty(ref _outputStageCurrentY, value);
        }

        private float _outputOpticalFeedbackX;
        public float OutputOpticalFeedbackX
        {
            get => _outputOpticalFeedbackX;
            set => SetProperty(ref _outputOpticalFeedbackX, value);
        }
        private float _outputOpticalFeedbackY;
        public float OutputOpticalFeedbackY
        {
            get => _outputOpticalFeedbackY;
            set => SetProperty(ref _outputOpticalFeedbackY, value);
        }

        private float _outputAngleX;
        public float OutputAngleX
        {
            get => _outputAngleX;
            set => SetProperty(ref _outputAngleX, value);
        }
        private float _outputAngleY;
        public float OutputAngleY
        {
            get => _outputAngleY;
            set => SetProperty(ref _outputAngleY, value);
        }

       
        /// <summary>
        /// Fixed series created once in PostRegistration: PointsLineX and PointsLineY hold the two
        /// axis segments and UnitCircle the outline, and they stay null until then.
        /// </summary>
        private ChartValues<ObservablePoint> _pointsLineX;
        public ChartValues<ObservablePoint> PointsLineX
        {
            get => _pointsLineX;
            set => SetProperty(ref _pointsLineX, value);
        }
        private ChartValues<ObservablePoint> _pointsLineY;
        public ChartValues<ObservablePoint> PointsLineY
        {
            get => _pointsLineY;
            set => SetProperty(ref _pointsLineY, value);
        }
        private ChartValues<ObservablePoint> _unitCircle;
        public ChartValues<ObservablePoint> UnitCircle
        {
            get => _unitCircle;
            set => SetProperty(ref _unitCircle, value);
        }
        /// <summary>
        /// Created at construction, unlike the other series, because OnViewExecutorChange clears
        /// and refills this same instance instead of assigning a new collection.
        /// </summary>
        private ChartValues<ObservablePoint> _anglePoints = new ChartValues<ObservablePoint>();
        public ChartValues<ObservablePoint> AnglePoints
        {
            get => _anglePoints;
            set => SetProperty(ref _anglePoints, value);
        }


        /// <summary>
        /// Returns without change on a null model. The integer temperature is compared exactly,
        /// while float readings count as changed only when they differ by more than 0.0001, so a
        /// shown 1.00000 against an incoming 1.00005 is left alone and tiny noise raises no
        /// property updates.
        /// </summary>
        public override void OnViewExecutorChange(ActualStatusWidgetModel model)
        {
            if (model == null)
            {
                return;
            }

            if (MirrorTemperature != model.MirrorTemperature)
            {
                MirrorTemperature = model.MirrorTemperature;
            }

            if (Math.Abs(OutputStageCurrentX - model.OutputStageCurrentX) > 0.0001)
            {
                OutputStageCurrentX = model.OutputStageCurrentX;
            }
            if (Math.Abs(OutputStageCurrentY - model.OutputStageCurrentY) > 0.0001)
            {
                OutputStageCurrentY = model.OutputStageCurrentY;
            }

            // A change past the tolerance on either axis rewrites both, so the displayed X and Y
            // always come from the same model.
            if (Math.Abs(OutputOpticalFeedbackX - model.OutputOpticalFeedbackX) > 0.0001 || Math.Abs(OutputOpticalFeedbackY - model.OutputOpticalFeedbackY) > 0.0001)
            {
                OutputOpticalFeedbackX = model.OutputOpticalFeedbackX;
                OutputOpticalFeedbackY = model.OutputOpticalFeedbackY;
            }

            if (Math.Abs(OutputAngleX - model.OutputAngleX) > 0.0001 || Math.Abs(OutputAngleY - model.OutputAngleY) > 0.0001)
            {
                OutputAngleX = model.OutputAngleX;
                OutputAngleY = model.OutputAngleY;

                // Clearing before adding keeps the series at a single point, the latest angle,
                // rather than a growing trail.
                AnglePoints.Clear();
                AnglePoints.Add(new ObservablePoint(model.OutputAngleX, model.OutputAngleY));
            }
        }

        public override void PostRegistration()
        {
            ViewExecutorModule.StartUpdatingModel();

            // Axis segments run from -1 to 1 through the origin, the same 1.0 that is passed to
            // CalculatePolygon for the outline below.
            PointsLineX = new ChartValues<ObservablePoint> { new ObservablePoint(-1.0, 0.0), new ObservablePoint(1.0, 0.0) };
            PointsLineY = new ChartValues<ObservablePoint> { new ObservablePoint(0.0, 1.0), new ObservablePoint(0.0, -1.0) };
            UnitCircle = new ChartValues<ObservablePoint>(ViewExecutorModule.CalculatePolygon(1.0));
        }

        public override void PostCloseWidget()
        {
            // Pairs with StartUpdatingModel in PostRegistration; reopening calls
            // RestartUpdatingModel rather than starting again.
            ViewExecutorModule.StopUpdatingModel();
        }

        public override void PostReopenWidget()
        {
            ViewExecutorModule.RestartUpdatingModel();
        }


    }
}
