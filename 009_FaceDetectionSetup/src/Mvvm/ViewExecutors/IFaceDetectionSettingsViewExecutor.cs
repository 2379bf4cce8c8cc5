/*
 * Contract for the settings widget executor: it applies the values entered in the settings form
 * and loads the stored configuration.
 */
using FaceDetectionSetup.Mvvm.Models;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;

namespace FaceDetectionSetup.Mvvm.ViewExecutors
{
    public interface IFaceDetectionSettingsViewExecutor : IWidgetViewExecutor<FaceDetectionSettingsModel>
    {
        /// <summary>
        /// selectedLensIndex is typed as ELensDiameter even though its name says index, so callers
        /// pass an enum value.
        /// </summary>
        void SetSettingValues(double nominalFaceHeight, double nominalScale, double measurementA, double measurementB, double measurementC, ELensDiameter selectedLensIndex, double calibrationOffsetX, double calibrationOffsetY, int selectedFaceDetectionModel);
        void LoadConfig();
    }
}
