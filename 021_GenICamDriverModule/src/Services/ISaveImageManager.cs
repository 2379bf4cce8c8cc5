using System.Windows.Media.Imaging;

namespace GenICamDriverModule.Services;

/// <summary>
/// Handles the saving of displayed images.
/// </summary>
public interface ISaveImageManager
{
    /// <summary>
    /// Saves the specified image.
    /// </summary>
    /// <param name="image">The image to save.</param>
    /// <param name="fileName">The name of the file.</param>
    void SaveImage(BitmapSource image, string fileName);
}
