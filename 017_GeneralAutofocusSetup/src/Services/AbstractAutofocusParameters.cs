/*
 * Holds the settings one autofocus run reads: the focus area (X, Y, width, height), the diopter
 * sweep range and its coarse and fine step sizes, the lens settle time in milliseconds, an
 * optional folder for saved frames, and the two callbacks through which the sweeps grab a frame
 * and move the lens. Subclasses add device-specific fields and pass these through the protected
 * constructor.
 */
using System;
using GeneralAutofocusSetup.Utils;
using OpenCvSharp;

namespace GeneralAutofocusSetup.Services
{
    public abstract class AbstractAutofocusParameters
    {
        /// <summary>
        /// DiopterStart must not exceed DiopterEnd, or the coarse sweep takes no sample; a null
        /// savePath turns frame saving off.
        /// </summary>
        protected AbstractAutofocusParameters(Func<Mat> getImage, int focusPointX, int focusPointY,
            int pixelWidth, int pixelHeight, Action<float> setDiopter, int lensSettleTime = 10,
            float diopterStart = -2, float diopterEnd = -3, float fineSweepDelta = 0.04f,
            float coarseSweepDelta = 0.4f, string savePath = null, bool skipImageCropOnCamera = false)
        {
            FocusPointX = focusPointX;
            FocusPointY = focusPointY;
            PixelWidth = pixelWidth;
            PixelHeight = pixelHeight;
            SetDiopter = setDiopter;
            LensSettleTime = lensSettleTime;
            DiopterStart = diopterStart;
            DiopterEnd = diopterEnd;
            FineSweepDelta = fineSweepDelta;
            CoarseSweepDelta = coarseSweepDelta;
            SavePath = savePath;
            GetImage = getImage;
            SkipImageCropOnCamera = skipImageCropOnCamera;
        }

        public bool SkipImageCropOnCamera { get; set; }
        public int FocusPointX { get; set; }
        public int FocusPointY { get; set; }
        public int PixelWidth { get; set; }
        public int PixelHeight { get; set; }
        public int LensSettleTime { get; set; }
        public float DiopterStart { get; set; }
        public float DiopterEnd { get; set; }
        public float FineSweepDelta { get; set; }
        public float CoarseSweepDelta { get; set; }
        public string SavePath { get; set; }
        public Func<Mat> GetImage { get; set; }

        public Action<float> SetDiopter { get; set; }
    }
}
