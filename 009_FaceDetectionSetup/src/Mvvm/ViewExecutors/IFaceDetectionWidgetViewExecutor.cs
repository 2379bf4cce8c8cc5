/*
 * Contract for the main face detection widget executor: the widget lifecycle, toggling autofocus,
 * face detection and nominal-distance focus, and moving the mirror.
 */
using FaceDetectionSetup.Mvvm.Models;
using FaceDetectionSetup.Mvvm.ViewModels;
using GeneralModuleUi.Mvvm.Module.ViewExecutor;

namespace FaceDetectionSetup.Mvvm.ViewExecutors
{
    public interface IFaceDetectionWidgetViewExecutor : IWidgetViewExecutor<FaceDetectionWidgetModel>
    {
        void WidgetOpen();
        void WidgetClose();
        void WidgetReopen();
        /// <summary>
        /// The mirror target is given as a pixel position clicked in the live view image.
        /// </summary>
        void MoveMirrorToClickedPosition(int pixelX, int pixelY);
        void SetAutofocuEnabled(bool value);
        void SetFaceDetectionEnabled(bool value);
        void SetFaceDetectionModel();
        void SetNominalFaceDistanceFocusEnabled(bool value);
        /// <summary>
        /// The full-screen view receives the existing view model rather than a new one.
        /// </summary>
        void OpenFullScreen(FaceDetectionWidgetViewModel model);
    }
}
