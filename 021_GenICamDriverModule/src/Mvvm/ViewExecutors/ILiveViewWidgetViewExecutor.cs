using GeneralModuleUi.Mvvm.Module.ViewExecutor;
using GenICamDriverModule.Mvvm.Models;

using System.Collections.Generic;
namespace GenICamDriverModule.Mvvm.ViewExecutors
{
    /// <summary>
    /// GenICamDriverModule Live View Widget için View Metotlarını 
    /// taşıyan View Executor'a erişimi kolaylaştırmak için oluşturulmuş interface.
    /// </summary>
    public interface ILiveViewWidgetViewExecutor : IWidgetViewExecutor<LiveViewWidgetModel>
    {
        /// <summary>
        /// Widget açıldığında çalışan method.
        /// </summary>
        void WidgetOpen();

        /// <summary>
        /// Widget kapandığında çalışan method.
        /// </summary>
        void WidgetClose();

        /// <summary>
        /// İsim de değiştirilip tekrar açıldığında çalışan method.
        /// </summary>
        void WidgetReopen();

        /// <summary>
        /// Widget da görüntüyü oynatır.
        /// </summary>
        void PlayImage();

        /// <summary>
        /// Widget da görüntüyü durdurur.
        /// </summary>
        void StopImage();

        /// <summary>
        /// Widget da görüntüyü duraklatır.
        /// </summary>
        void PauseImage();

        /// <summary>
        /// Fullscreen butonuna basıldığında çalışan methot
        /// </summary>
        void FullScreenOpen();

        /// <summary>
        /// Görüntüyü kaydetmeye yarayan metot
        /// </summary>
        void SaveImage();

        /// <summary>
        /// Live view widget için otofokus metodu.
        /// </summary>
        /// <param name="focusPointX">Odak noktası x değeri</param>
        /// <param name="focusPointY">Odak noktası y değeri</param>
        /// <param name="pixelWidth">Live viewın en değeri</param>
        /// <param name="pixelHeight">Live viewın boy değeri</param>
        void StartAutoFocus(int focusPointX, int focusPointY, int pixelWidth, int pixelHeight);

        /// <summary>
        /// Get the focus rectangle size.
        /// </summary>
        int GetFocusRectangleSize();

        /// <summary>
        /// Call this function to update the focal power of the device.
        /// </summary>
        void UpdateFocalPower();

        /// <summary>
        /// Gets the list of available monitors for fullscreen display.
        /// </summary>
        /// <returns>A read-only list of monitor names.</returns>
        IReadOnlyList<string> GetAvailableFullScreenMonitors();

        /// <summary>
        /// Gets the index of the currently selected monitor for fullscreen display.
        /// </summary>
        /// <returns>The index of the selected monitor.</returns>
        int GetSelectedFullScreenMonitorIndex();

        /// <summary>
        /// Sets the selected monitor index for fullscreen display.
        /// </summary>
        /// <param name="monitorIndex">The index of the monitor to set as selected.</param>
        void SetSelectedFullScreenMonitorIndex(int monitorIndex);

        /// <summary>
        /// Widget içindeki görüntüyü sola çevirme methodu
        /// </summary>
        void RotateImageLeft();

        /// <summary>
        /// Widget içindeki görüntüyü sağa çevirme methodu
        /// </summary>
        void RotateImageRight();
    }
}
