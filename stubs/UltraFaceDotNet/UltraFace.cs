// Stand-in for UltraFaceDotNet (an ncnn face detector on model files that are not shipped; not
// served). It finds faces with OpenCV's Haar cascade detector instead: the cascade file is taken
// from beside the model files, else from Debian's opencv-data package. Without a cascade file it
// reports no faces.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OpenCvSharp;

namespace UltraFaceDotNet
{
    public sealed class UltraFaceParameter
    {
        public string BinFilePath { get; set; }
        public string ParamFilePath { get; set; }
        public int InputWidth { get; set; }
        public int InputLength { get; set; }
        public int NumThread { get; set; }
        public float ScoreThreshold { get; set; }
    }

    public sealed class FaceInfo
    {
        public float X1 { get; set; }
        public float Y1 { get; set; }
        public float X2 { get; set; }
        public float Y2 { get; set; }
        public float Score { get; set; }
    }

    public sealed class UltraFace : IDisposable
    {
        private const string CascadeFileName = "haarcascade_frontalface_default.xml";
        private const string SystemCascadeFolder = "/usr/share/opencv4/haarcascades";
        private readonly CascadeClassifier _classifier;

        private UltraFace(CascadeClassifier classifier)
        {
            _classifier = classifier;
        }

        public static UltraFace Create(UltraFaceParameter parameter)
        {
            if (parameter == null)
                throw new ArgumentNullException(nameof(parameter));
            string modelFolder = Path.GetDirectoryName(parameter.BinFilePath?.Replace('\\', Path.DirectorySeparatorChar) ?? "");
            string cascade = new[] { Path.Combine(modelFolder ?? "", CascadeFileName), Path.Combine(SystemCascadeFolder, CascadeFileName) }
                .FirstOrDefault(File.Exists);
            return new UltraFace(cascade == null ? null : new CascadeClassifier(cascade));
        }

        /// <summary>
        /// Faces of the planar RGB image, in its pixel coordinates.
        /// </summary>
        public IEnumerable<FaceInfo> Detect(NcnnDotNet.Mat image)
        {
            if (image == null)
                throw new ArgumentNullException(nameof(image));
            if (_classifier == null)
                return Array.Empty<FaceInfo>();

            int plane = image.W * image.H;
            var gray = new byte[plane];
            for (int i = 0; i < plane; i++)
                gray[i] = (byte)Math.Clamp(0.299f * image.Data[i] + 0.587f * image.Data[plane + i] + 0.114f * image.Data[2 * plane + i], 0, 255);

            using var mat = Mat.FromPixelData(image.H, image.W, MatType.CV_8UC1, gray);
            Cv2.EqualizeHist(mat, mat);
            return _classifier.DetectMultiScale(mat, 1.1, 5, HaarDetectionTypes.ScaleImage, new Size(24, 24))
                .Select(face => new FaceInfo { X1 = face.Left, Y1 = face.Top, X2 = face.Right, Y2 = face.Bottom, Score = 1 })
                .ToArray();
        }

        public void Dispose()
        {
            _classifier?.Dispose();
        }
    }
}
