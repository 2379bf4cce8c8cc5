using ICC4cPwmSdk.Device;
using ICC4cPwmSdk.Device.InputStage;
using OpenCvSharp;
using PelmeTia;
using System;

namespace PelmeTiaExamples
{
    /// <summary>
    ///     This example shows how to use PelmeTia, a simple wrapper for libICC4cPwmSdk.dll provided in ICC4C SDK.
    /// </summary>
    internal class VelrolioAutofocusExample
    {
        /// <summary>
        ///     Velrolio liquid lens autofocus example using PelmeTia.
        /// </summary>
        /// <param name="args"></param>
        private static void Main(string[] args)
        {
            // Open the connection to Velrolio camera.
            var camera = new VideoCapture(0);

            // Initialize ICC4C driver.
            var controller = new Ecc1cSdkDeviceController();

            // Connect to Velrolio lens using ICC4C driver, waiting up to 8 s for it on the serial ports.
            controller.Connect(8);

            // Get the connected device type.
            EConnectedDeviceType deviceType = controller.MiscFeatures.GetDeviceType();

            // Initialize Velrolio autofocus API.
            var autofocusApi = new VelrolioAutofocusApi();

            // Start auomatic focus calibration.
            // To use Velrolio autofocus, you only need to provide:
            //  - Minimum and maximum values for the focal power range.
            //  - A method to change the focal power.
            //  - A method to obtain an image to analyze the focus.
            //  - The lens settle time (ms) and the coarse and fine sweep steps (dpt).
            var image = autofocusApi.Autofocus(
                diopterStart: -2,
                diopterEnd: 2,
                setDiopter: (diopter) => controller.InputStage.StaticValue.SetDiopter(diopter),
                getImage: () => GetImage(camera),
                lensSettleTime: 0,
                coarseSweepDelta: 0.25f,
                fineSweepDelta: 0.05f);
            // The lens is read back rather than taken from the Autofocus result, so the printed
            // value is whatever diopter the sweep left the lens at.
            float bestFocalPower = controller.InputStage.StaticValue.GetDiopter();
            Console.WriteLine(string.Format("The best focus at: {0} dpt.", bestFocalPower));

            // Display obtained image.
            using (Window window = new Window("capture"))
            {
                // The image shown is the one Autofocus returned, not a fresh grab, so it matches
                // the focal power just printed.
                window.ShowImage(image);
                // A delay of 0 blocks until a key is pressed; without this wait the window would
                // close as soon as the using block disposed it.
                Cv2.WaitKey(0);
            }
        }

        /// <summary>
        ///     Grab an image from the camera.
        /// </summary>
        /// <param name="camera"></param>
        /// <returns>The grabbed image.</returns>
        private static Mat GetImage(VideoCapture camera)
        {
            // A new Mat is made on every call so each frame handed to the autofocus sweep is a
            // separate image rather than a shared buffer overwritten by the next grab.
            var image = new Mat();
            camera.Read(image);
            return image;
        }
    }
}
