/*
 * Serves as the view model for a live camera view widget. Its buttons are commands that call
 * straight into the view executor. Image, button states and rotation flow back from a
 * LiveViewWidgetModel through OnViewExecutorChange. PostRegistration opens the executor, loads the
 * monitor list and stored selection, then raises WidgetOpened; close and reopen forward to the
 * executor. A changed monitor index is sent back to the executor, and the autofocus and focal
 * power calls pass through unchanged.
 */
using GenICamDriverModule.Mvvm.ViewExecutors;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using System.Windows.Media;
using GenICamDriverModule.Mvvm.Models;

namespace GenICamDriverModule.Mvvm.ViewModels
{
    public class LiveViewWidgetViewModel : AbstractWidgetViewModel<ILiveViewWidgetViewExecutor, LiveViewWidgetModel, LiveViewWidgetViewModel>
    {
        private ImageSource _liveViewImage;

        private bool _playEnabled;
        private bool _stopEnabled;
        private bool _pauseEnabled;
        /// <summary>
        /// PostRegistration replaces this collection as a whole instead of filling it, so bindings
        /// are notified of the new instance.
        /// </summary>
        private ObservableCollection<string> _fullScreenMonitorOptions = new ObservableCollection<string>();
        private int _selectedFullScreenMonitorIndex;
        private double _rotationAngle;

        public ICommand PlayCommand { get; set; }
        public ICommand PauseCommand { get; set; }
        public ICommand StopCommand { get; set; }


        /// <summary>
        /// Raised at the end of PostRegistration and of PostReopenWidget, never on close.
        /// </summary>
        public event Action WidgetOpened;

        public ICommand FullScreenCommand { get; set; }
        public ICommand SaveCommand { get; set; }
        public ICommand RotateLeftCommand { get; set; }
        public ICommand RotateRightCommand { get; set; }


        public LiveViewWidgetViewModel()
        {
            // These commands are built with an execute delegate only, so they never report
            // themselves disabled; which buttons are enabled is shown through the PlayEnabled,
            // StopEnabled and PauseEnabled properties.
            PlayCommand = new Prism.Commands.DelegateCommand(() => { ViewExecutorModule.PlayImage(); } );
            PauseCommand = new Prism.Commands.DelegateCommand(() => { ViewExecutorModule.PauseImage(); });
            StopCommand = new Prism.Commands.DelegateCommand(() => { ViewExecutorModule.StopImage(); });
            FullScreenCommand = new Prism.Commands.DelegateCommand(() => { ViewExecutorModule.FullScreenOpen(); } );
            SaveCommand = new Prism.Commands.DelegateCommand(() => { ViewExecutorModule.SaveImage(); });
            RotateLeftCommand = new Prism.Commands.DelegateCommand(() => { ViewExecutorModule.RotateImageLeft(); });
            RotateRightCommand = new Prism.Commands.DelegateCommand(() => { ViewExecutorModule.RotateImageRight(); });
        }

        public bool PlayEnabled {
            get
            {
                return _playEnabled;
            }
            set
            {
                SetProperty(ref _playEnabled, value);

            }
        }

        public bool StopEnabled
        {
            get
            {
                return _stopEnabled;
            }
            set
            {
                SetProperty(ref _stopEnabled, value);

            }
        }

        public bool PauseEnabled
        {
            get
            {
                return _pauseEnabled;
            }
            set
            {
                SetProperty(ref _pauseEnabled, value);
            }
        }

        public ImageSource LiveViewImage
        {
            get
            {
                return _liveViewImage;
            }
            set
            {
                SetProperty(ref _liveViewImage, value);
            }
        }

        public double RotationAngle
        {
            get
            {
                return _rotationAngle;
            }
            set
            {
                SetProperty(ref _rotationAngle, value);
            }
        }

        public ObservableCollection<string> FullScreenMonitorOptions
        {
            get
            {
                return _fullScreenMonitorOptions;
            }
            set
            {
                SetProperty(ref _fullScreenMonitorOptions, value);
            }
        }

        public int SelectedFullScreenMonitorIndex
        {
            get
            {
                return _selectedFullScreenMonitorIndex;
            }
            set
            {
                // SetProperty returns true only for a changed value, so selecting the index
                // already stored does not call the executor again.
                if (SetProperty(ref _selectedFullScreenMonitorIndex, value))
                {
                    ViewExecutorModule.SetSelectedFullScreenMonitorIndex(value);
                }
            }
        }

        public override void PostRegistration()
        {
            ViewExecutorModule.WidgetOpen();
            // The options are assigned before the index so that the index read next refers into
            // the new list.
            FullScreenMonitorOptions = new ObservableCollection<string>(
                ViewExecutorModule.GetAvailableFullScreenMonitors());
            // Writes the field rather than the property, so the stored selection is not sent back
            // to the executor; the explicit notification then updates the bound selector.
            _selectedFullScreenMonitorIndex = ViewExecutorModule.GetSelectedFullScreenMonitorIndex();
            RaisePropertyChanged(nameof(SelectedFullScreenMonitorIndex));
            WidgetOpened?.Invoke();
        }

        public override void PostCloseWidget()
        {
            // Only the executor is told; the properties keep their last values for a later reopen.
            ViewExecutorModule.WidgetClose();
        }

        public override void PostReopenWidget()
        {
            ViewExecutorModule.WidgetReopen();
            WidgetOpened?.Invoke();

        }

        public override void OnViewExecutorChange(LiveViewWidgetModel model)
        {
            if (model == null)
            {
                // A null model changes nothing, and the last image and button states stay shown.
                return;
            }
            //if image is not Frozen => Exception
            if (model.LiveViewImage != null && model.LiveViewImage.IsFrozen && LiveViewImage != model.LiveViewImage)
            {
                // Only a non-null, frozen image that is a different instance replaces the current
                // one; an unfrozen image is skipped and the previous frame stays on screen.
                LiveViewImage = model.LiveViewImage;
            }
            if (PlayEnabled != model.PlayEnabled)
            {
                // Each value is copied only when it differs from the current one.
                PlayEnabled = model.PlayEnabled;
            }
            if (StopEnabled != model.StopEnabled)
            {
                StopEnabled = model.StopEnabled;
            }
            if (PauseEnabled != model.PauseEnabled)
            {
                PauseEnabled = model.PauseEnabled;
            }
            if (RotationAngle != model.RotationAngle)
            {
                // The angles are compared as exact doubles, so any difference at all is copied.
                RotationAngle = model.RotationAngle;
            }
        }
        public void StartAutoFocus(int focusPointX, int focusPointY, int pixelWidth, int pixelHeight)
        {
            // The focus point and pixel size are passed on unchanged; no range check is made here.
            ViewExecutorModule.StartAutoFocus(focusPointX, focusPointY, pixelWidth, pixelHeight);
        }
        public int GetFocusRectangleSize()
        {
            // Asks the executor on every call; nothing is cached here.
            return ViewExecutorModule.GetFocusRectangleSize();
        }

        public void UpdateFocalPower()
        {
            ViewExecutorModule.UpdateFocalPower();
        }
    }
}
