/*
 * Saves a displayed image where the user chooses. SaveImage stamps the given name with the current
 * local time, asks the injected file handler for a path through a save dialog, and encodes the
 * image as PNG or JPEG depending on the path's extension. FileHandlerManager must be injected
 * before SaveImage is called.
 */
using System;
using System.IO;
using System.Windows.Media.Imaging;

using Unity;

using GeneralModuleUi.Services;

namespace GenICamDriverModule.Services;

/// <summary>
/// ファイルのハンドリングを担うクラス
/// </summary>
public class SaveImageManager : ISaveImageManager
{
    /// <summary>
    /// ファイルハンドリングサービス
    /// </summary>
    [Dependency] public IFileHandlerManager? FileHandlerManager { private get; set; }

    /// <summary>
    /// 画像を保存する
    /// </summary>
    /// <param name="image">保存対象の画像</param>
    /// <param name="fileName">保存ファイル名</param>
    public void SaveImage(BitmapSource? image, string fileName)
    {
        if (image == null) { return; }

        // 保存ファイル名作成
        string preferredFileName = PrepareFileName(fileName);
        string? saveFilePath = FileHandlerManager!.GetFilePathWithSaveFileDialog(
            preferredFileName, ".png|.jpg", "PNG |*.png|JPG |*.jpg");
        // A null path ends the call without writing any file.
        if (saveFilePath == null) { return; }

        SaveImageToFile(image, saveFilePath);
    }

    /// <summary>
    /// ファイル名を作成する
    /// </summary>
    private string PrepareFileName(string fileName)
    {
        DateTime date = DateTime.Now;
        // Day, month and time parts are padded to two digits, but the year is not. For example,
        // day 5, month 3 at 9:07:03 gives name + "(0503" + year + "_09_07_03)".
        return fileName + "(" + date.Day.ToString("D2") + date.Month.ToString("D2") + date.Year.ToString()
            + "_" + date.Hour.ToString("D2") + "_" + date.Minute.ToString("D2") + "_" + date.Second.ToString("D2") + ")";
    }

    /// <summary>
    /// 画像を保存する
    /// </summary>
    /// <param name="image">保存対象の画像</param>
    /// <param name="filePath">保存先のファイルパス</param>
    private void SaveImageToFile(BitmapSource image, string filePath)
    {
        // ファイル形式判定
        string fileExt = filePath.Substring(filePath.LastIndexOf('.'));
        using (var stream = new FileStream(filePath, FileMode.Create))
        {
            BitmapEncoder encoder;
            // Only an exact lowercase ".png" selects PNG; any other extension, including ".PNG",
            // is written as JPEG.
            if (fileExt == ".png") { encoder = new PngBitmapEncoder(); }
            else { encoder = new JpegBitmapEncoder(); }
            encoder.Frames.Add(BitmapFrame.Create(image));
            encoder.Save(stream);
        }
    }
}
