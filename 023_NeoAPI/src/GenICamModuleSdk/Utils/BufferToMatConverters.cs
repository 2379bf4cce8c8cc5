/*
 * Wraps raw camera buffer memory at memPtr as OpenCV Mats and turns it into 8-bit images. 8-bit
 * Bayer frames are demosaiced to three-channel BGR. 10-bit mono, 12-bit mono and 12-bit
 * three-channel frames are scaled down to 8 bits. Only the Bayer method reads the buffer's pixel
 * format; for the others, the caller must pick the matching converter.
 */
using BGAPI2;
using OpenCvSharp;

namespace GenICamModuleSdk.Utils
{
    public class BufferToMatConverters
    {
        public static OpenCvSharp.Mat ConvertBayerToBGR(BGAPI2.Buffer mBufferFilled, nint memPtr, int width, int height)
        {
            // The row stride equals width because each 8-bit Bayer sample takes one byte and rows
            // are taken as unpadded.
            OpenCvSharp.Mat matRawImage = OpenCvSharp.Mat.FromPixelData(height, width, MatType.CV_8UC1, memPtr, width);
            OpenCvSharp.Mat matRGB = new();

            if (mBufferFilled.PixelFormat == "BayerRG8")
            {
                Cv2.CvtColor(matRawImage, matRGB, ColorConversionCodes.BayerBG2BGR);
            }
            else if (mBufferFilled.PixelFormat == "BayerGB8")
            {
                Cv2.CvtColor(matRawImage, matRGB, ColorConversionCodes.BayerGR2BGR);
            }

            // If the format is neither BayerRG8 nor BayerGB8, no conversion runs and an empty Mat
            // is returned.
            return matRGB;
        }


        public static OpenCvSharp.Mat Convert12BitToMat(BGAPI2.Buffer mBufferFilled, nint memPtr, int width, int height)
        {
            const double scale = 1.0 / 16; // 256/4096
            OpenCvSharp.Mat matMono = OpenCvSharp.Mat.FromPixelData(height, width, MatType.CV_16UC1, memPtr, width * 2);

            // Example: the 12-bit maximum 4095 times 1/16 gives about 255.9, which is rounded and
            // saturated to 255.
            matMono.ConvertTo(matMono, MatType.CV_8UC1, scale);

            return matMono;
        }

        public static OpenCvSharp.Mat Convert10BitToMat(BGAPI2.Buffer mBufferFilled, nint memPtr, int width, int height)
        {
            const double scale = 1.0 / 4; // 256/1024
            // Each 10-bit sample takes two bytes, so a 1920-pixel row spans 3840 bytes; dividing
            // by 4 maps 1023 to about 255.
            OpenCvSharp.Mat matMono = OpenCvSharp.Mat.FromPixelData(height, width, MatType.CV_16UC1, memPtr, width*2);

            matMono.ConvertTo(matMono, MatType.CV_8UC1, scale);

            return matMono;
        }

        // 12位彩色图像
        public static OpenCvSharp.Mat ConvertBGR12ToMat(BGAPI2.Buffer mBufferFilled, nint memPtr, int width, int height)
        {
            const double scale = 1.0 / 16; // 256/4096

            // 指定每个像素占6个字节
            // 将mPtr转换为Mat对象
            OpenCvSharp.Mat matMono = OpenCvSharp.Mat.FromPixelData(height, width, MatType.CV_16UC3, memPtr, width * 3 * 2);

            // Each of the three 16-bit channels is scaled by 1/16, as in the mono 12-bit case,
            // giving an 8-bit three-channel image.
            matMono.ConvertTo(matMono, MatType.CV_8UC3, scale);

            return matMono;
        }
    }
}
