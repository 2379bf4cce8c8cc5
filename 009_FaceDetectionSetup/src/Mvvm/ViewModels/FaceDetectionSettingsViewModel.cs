/*
 * Holds the face-detection calibration values shown in the settings widget and moves them between
 * the view executor and the bindings. Values come in through OnViewExecutorChange, which copies
 * the executor's model into the bindable properties after LoadConfig is requested on registration,
 * on reopen, or when shared event code 4 arrives. Values go out only through SaveSettingsCommand,
 * which hands all current values back to the executor in one call. The property setters only raise
 * change notifications, so an edit does not reach the executor until the command runs.
 */
using System.ComponentModel.Composition;
using System.Windows.Input;
using FaceDetectionSetup.Mvvm.Models;
using FaceDetectionSetup.Mvvm.ViewExecutors;
using FaceDetectionSetup.Utils;
using GeneralModuleUi.Dto;
using GeneralModuleUi.Mvvm.Module.ViewModel;
using LorsaLix;
using Prism.Commands;
using Prism.Mvvm;
using OpenCvSharp;

namespace FaceDetectionSetup.Mvvm.ViewModels;

public class FaceDetectionSettingsViewModel
    : AbstractWidgetViewModel<IFaceDetectionSettingsViewExecutor, FaceDetectionSettingsModel,
        FaceDetectionSettingsViewModel>
{
    private double _nominalFaceHeight;
    private double _measurementA;
    private double _measurementB;
    private double _measurementC;
    /// <summary>
    /// Backs MeasurementScale, which carries the calibration's FovScale when loading and when
    /// saving.
    /// </summary>
    private double _nominalScale;
    private int _selectedFaceDetectionModel;
    private double _calibrationOffsetX;
    private double _calibrationOffsetY;
    /// <summary>
    /// Combobox index cast straight to and from ELensDiameter, so the item order in the combobox
    /// must follow the enum's numeric values.
    /// </summary>
    private int _selectedLensIndex;


    public FaceDetectionSettingsViewModel()
    {
        SaveSettingsCommand = new DelegateCommand(SaveSettings);
    }

    public ICommand SaveSettingsCommand { get; set; }

    /// <summary>
    /// The lens index goes through a plain cast, so index 2 becomes the ELensDiameter member whose
    /// value is 2. The arguments follow the executor's parameter order, with the scale second.
    /// </summary>
    private void SaveSettings()
    {
        ViewExecutorModule.SetSettingValues(NominalFaceHeight, MeasurementScale, MeasurementA,
            MeasurementB, MeasurementC, (ELensDiameter)SelectedLensIndex, CalibrationOffsetX,
            CalibrationOffsetY, SelectedFaceDetectionModel);
    }

    public override void PostRegistration()
    {
        ViewExecutorModule.LoadConfig();
    }

    public override void PostReopenWidget()
    {
        ViewExecutorModule.LoadConfig();
    }

    protected override void ElectronicSharedEventInvoked(WidgetId widgetId, long eventCode)
    {
        // Only event code 4 reloads the configuration; the widget id and all other codes are
        // ignored.
        if (eventCode == 4)
        {
            ViewExecutorModule.LoadConfig();
        }
    }

    /// <summary>
    /// A null model leaves every property as it is. Each double is replaced only when DoubleEquals
    /// with tolerance 0.0001 reports a difference, and the model index only when it differs, so
    /// unchanged values raise no PropertyChanged.
    /// </summary>
    public override void OnViewExecutorChange(FaceDetectionSettingsModel? model)
    {
        if (model == null)
            return;

        // LensType vom ViewExecutor in den Combobox-Index übertragen
        SelectedLensIndex = (int)model.NominalFaceDistanceCalibration.LensType;

        // Kalibrierungsoffset aktualisieren
        CalibrationOffsetX = model.CalibrationOffsetX;
        CalibrationOffsetY = model.CalibrationOffsetY;

        // Nominale Gesichtshöhe überprüfen und setzen
        if (!LorsaLixConstants.DoubleEquals(NominalFaceHeight,
                model.NominalFaceDistanceCalibration.NominalFaceHeight,
                0.0001))
        {
            NominalFaceHeight = model.NominalFaceDistanceCalibration.NominalFaceHeight;
        }

        // Kalibrierungsskalierung überprüfen und setzen
        if (!LorsaLixConstants.DoubleEquals(MeasurementScale,
                model.NominalFaceDistanceCalibration.FovScale,
                0.0001))
        {
            MeasurementScale = model.NominalFaceDistanceCalibration.FovScale;
        }

        // Parameter für die Distanzmessung überprüfen und setzen
        if (!LorsaLixConstants.DoubleEquals(MeasurementA,
                model.NominalFaceDistanceCalibration.A,
                0.0001))
        {
            MeasurementA = model.NominalFaceDistanceCalibration.A;
        }

        if (!LorsaLixConstants.DoubleEquals(MeasurementB,
                model.NominalFaceDistanceCalibration.B,
                0.0001))
        {
            MeasurementB = model.NominalFaceDistanceCalibration.B;
        }

        if (!LorsaLixConstants.DoubleEquals(MeasurementC,
                model.NominalFaceDistanceCalibration.C,
                0.0001))
        {
            MeasurementC = model.NominalFaceDistanceCalibration.C;
        }

        // Auswahl des Gesichtsdetektionsmodells aktualisieren
        if (SelectedFaceDetectionModel != model.SelectedFaceDetectionModel)
        {
            SelectedFaceDetectionModel = model.SelectedFaceDetectionModel;
        }
    }

    public int SelectedLensIndex
    {
        get => _selectedLensIndex;
        set => SetProperty(ref _selectedLensIndex, value);
    }

    public double CalibrationOffsetX
    {
        get => _calibrationOffsetX;
        set => SetProperty(ref _calibrationOffsetX, value);
    }

    public double CalibrationOffsetY
    {
        get => _calibrationOffsetY;
        set => SetProperty(ref _calibrationOffsetY, value);
    }

    public double NominalFaceHeight
    {
        get => _nominalFaceHeight;
        set => SetProperty(ref _nominalFaceHeight, value);
    }

    /// <summary>
    /// The name differs from its backing field _nominalScale and from the model's FovScale, but all
    /// three hold the same value.
    /// </summary>
    public double MeasurementScale
    {
        get => _nominalScale;
        set => SetProperty(ref _nominalScale, value);
    }

    public double MeasurementA
    {
        get => _measurementA;
        set => SetProperty(ref _measurementA, value);
    }

    public double MeasurementB
    {
        get => _measurementB;
        set => SetProperty(ref _measurementB, value);
    }

    public double MeasurementC
    {
        get => _measurementC;
        set => SetProperty(ref _measurementC, value);
    }

    public int SelectedFaceDetectionModel
    {
        get => _selectedFaceDetectionModel;
        set => SetProperty(ref _selectedFaceDetectionModel, value);
    }
}
