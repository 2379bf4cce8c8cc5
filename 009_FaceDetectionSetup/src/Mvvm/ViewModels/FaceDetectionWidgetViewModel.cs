/*
 * Keeps the widget's bindable state in step with a model that the view executor pushes through
 * OnViewExecutorChange, and sends the user's toggles and clicks back to that executor. Most toggle
 * setters call the executor only when SetProperty reports a change. Syncing from the model goes
 * through those same setters, so an adopted toggle value is also sent back to the executor. The
 * widget lifecycle hooks and the SettingsOpen flag map onto WidgetOpen, WidgetClose and
 * WidgetReopen on the executor.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using System.Windows.Media;
using FaceDetectionSetup.Mvvm.Models;
using FaceDetectionSetup.Mvvm.ViewExecutors;
using GeneralModuleUi;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using LorsaLix;
using Prism.Commands;
using Prism.Mvvm;
using GeneralModuleUi.Dto;
using FaceDetectionSetup.Utils;

namespace FaceDetectionSetup.Mvvm.ViewModels;

public class FaceDetectionWidgetViewModel :
    AbstractWidgetViewModel<IFaceDetectionWidgetViewExecutor, FaceDetectionWidgetModel,
        FaceDetectionWidgetViewModel>
{
    private ImageSource _liveViewImage;
    private ImageSource _liveViewImageMirror;
    private bool _autofocusEnabled;
    private bool _isGenICam;
    private bool _faceDetectionEnabled;
    private double _calculatedDistance;
    private bool _settingsOpen;
    private bool _nominalFaceDistanceFocusEnabled;
    private double _focalPower;



    public FaceDetectionWidgetViewModel()
    {
        // The command hands this view model to the executor, so the full-screen view can work with
        // the same instance.
        OpenFullScreenCommand = new DelegateCommand(() => ViewExecutorModule.OpenFullScreen(this));
    }

    public ICommand OpenFullScreenCommand { get; set; }

    public bool SettingsOpen
    {
        get => _settingsOpen;
        set
        {
            // SetProperty returns true only on an actual change, so opening settings closes the
            // widget and closing them reopens it, once per transition.
            if (SetProperty(ref _settingsOpen, value))
            {
                if (value)
                    ViewExecutorModule.WidgetClose();
                else
                {
                    ViewExecutorModule.WidgetReopen();
                }
            }
        }
    }

    public bool AutofocusEnabled
    {
        get => _autofocusEnabled;
        set
        {
            if (SetProperty(ref _autofocusEnabled, value))
            {
                ViewExecutorModule.SetAutofocuEnabled(value);
            }
        }
    }

    public bool NominalFaceDistanceFocusEnabled
    {
        get => _nominalFaceDistanceFocusEnabled;
        set
        {
            if (SetProperty(ref _nominalFaceDistanceFocusEnabled, value))
            {
                ViewExecutorModule.SetNominalFaceDistanceFocusEnabled(value);
            }
        }
    }

    public bool FaceDetectionEnabled
    {
        get => _faceDetectionEnabled;
        set
        {
            // Unlike the other toggles, the executor is called on every set, even when the value
            // is unchanged.
            SetProperty(ref _faceDetectionEnabled, value);
            ViewExecutorModule.SetFaceDetectionEnabled(value);
        }
    }

    public ImageSource LiveViewImage
    {
        get => _liveViewImage;
        set => SetProperty(ref _liveViewImage, value);
    }

    public ImageSource LiveViewImageMirror
    {
        get => _liveViewImageMirror;
        set => SetProperty(ref _liveViewImageMirror, value);
    }

    public double CalculatedDistance
    {
        get => _calculatedDistance;
        set => SetProperty(ref _calculatedDistance, value);
    }

    public double FocalPower
    {
        get => _focalPower;
        set => SetProperty(ref _focalPower, value);
    }

    /// <summary>
    /// Each field is copied only when it differs from the current value, so PropertyChanged fires
    /// only for real changes. A null model leaves everything untouched.
    /// </summary>
    public override void OnViewExecutorChange(FaceDetectionWidgetModel? model)
    {
        if (model == null)
            return;
        if (IsGenICam != model.IsGenIcam)
        {
            IsGenICam = model.IsGenIcam;
        }


        // Only frozen images are adopted, and a frozen WPF Freezable can be read from threads
        // other than the one that created it. The comparison is by reference, so a new frame
        // object replaces the old one.
        if (model.LiveViewImage != null && model.LiveViewImage.IsFrozen && LiveViewImage != model.LiveViewImage)
            LiveViewImage = model.LiveViewImage;

        if (model.LiveViewImageMirror != null && model.LiveViewImageMirror.IsFrozen &&
            LiveViewImageMirror != model.LiveViewImageMirror)
            LiveViewImageMirror = model.LiveViewImageMirror;

        if (AutofocusEnabled != model.AutofocusEnabled)
        {
            AutofocusEnabled = model.AutofocusEnabled;
        }

        if (NominalFaceDistanceFocusEnabled != model.NominalFaceDistanceFocusEnabled)
        {
            NominalFaceDistanceFocusEnabled = model.NominalFaceDistanceFocusEnabled;
        }

        if (FaceDetectionEnabled != model.FaceDetectionEnabled)
        {
            FaceDetectionEnabled = model.FaceDetectionEnabled;
        }

        // Doubles are compared through DoubleEquals with a 0.0001 tolerance instead of exact
        // equality.
        if (!LorsaLixConstants.DoubleEquals(CalculatedDistance, model.CalculatedDistance,
                0.0001))
        {
            CalculatedDistance = model.CalculatedDistance;
        }

        // The displayed focal power is taken from the model's Diopter value.
        if (!LorsaLixConstants.DoubleEquals(FocalPower, model.Diopter,
                0.0001))
            FocalPower = model.Diopter;
        
        // Assigning SettingsOpen here also triggers the matching WidgetClose or WidgetReopen call
        // in its setter.
        if (SettingsOpen != model.SettingsOpen)
        {
            SettingsOpen = model.SettingsOpen;
        }
    }

    public override void PostRegistration()
    {
        ViewExecutorModule.WidgetOpen();
    }

    public override void PostCloseWidget()
    {
        ViewExecutorModule.WidgetClose();
    }

    public override void PostReopenWidget()
    {
        ViewExecutorModule.WidgetReopen();
    }

    public void MoveMirrorToClickedPosition(int pixelX, int pixelY)
    {
        ViewExecutorModule.MoveMirrorToClickedPosition(pixelX, pixelY);
    }

    public bool IsGenICam
    {
        get => _isGenICam;
        set => SetProperty(ref _isGenICam, value);
    }

    /// <summary>
    /// Only the ReloadSettings code is handled, and it asks the executor to rebuild its model. The
    /// widgetId is not checked, and any other event code is ignored.
    /// </summary>
    protected override void ElectronicSharedEventInvoked(WidgetId widgetId, long eventCode)
    {
        if (eventCode == GeneralModuleUiConstants.SharedEventCodes.ReloadSettings)
        {
            ViewExecutorModule.SetFaceDetectionModel();
        }
    }
}
