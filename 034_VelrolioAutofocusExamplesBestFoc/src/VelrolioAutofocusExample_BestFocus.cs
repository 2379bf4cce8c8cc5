/*
 * Sweeps a focus device over a range of diopter values and captures one camera frame at each
 * setting. The diopter and frame pairs go to an autofocus API, which returns the best focus value.
 * The device is then moved to that value, and a new frame is captured and shown until a key is
 * pressed. The device must be connected before any diopter is set.
 */
using System;
using System.Collections.Generic;
using OpenCvSharp;
using ICC4cPwmSdk.Device;
using PelmeTia;

namespace VelrolioAutofocusExamples_BestFocus
	{
        class VelrolioAutofocusExample_BestFocus

        {
            static void Main()
            {
                // Create Velrolio autofocus hardware infastructure.
                VideoCapture camera = new VideoCapture(0);

                Ecc1cSdkDeviceController deviceController = new Ecc1cSdkDeviceController();
                // Connecting first is required, since the device-type query and every later
                // SetDiopter call go through this controller.
                deviceController.Connect(timeoutInSeconds: 8);
                EConnectedDeviceType deviceType = deviceController.MiscFeatures.GetDeviceType();

                //Collect focus-frame data
                List<(double Diopter, Mat Frame)> focusStack = new List<(double Diopter, Mat Frame)>();

                float step = 0.1f;
                float start = -2.0f;
                float end = 2.0f;
                // The end value is excluded, so the sweep covers roughly 40 settings from -2.0
                // upward in 0.1 steps.
                for (float focus = start; focus < end; focus += step)
                {
                    //Changing focus
                    SetDiopter(deviceController, focus);
 
                    //Taking picture
                    Mat image = GetImage(camera);

                    //Matching focus with corresponding image
                    focusStack.Add((Diopter: focus, Frame: image));
                }

                // Process focus-images and get the best focus value
                var velrolioAutofocusAPI = new VelrolioAutofocusApi();
                float bestFocus = velrolioAutofocusAPI.BestFocus(focusStack);

                // Velrolio PDPT go to the best focus
                SetDiopter(deviceController, bestFocus);

                // Get best focus image
                Mat bestImage = GetImage(camera);

                Console.WriteLine($"The best focus at: {bestFocus} dpt.");
                using (Window window = new Window("capture"))
                {
				    window.ShowImage(bestImage);

                    // A delay of 0 blocks until a key is pressed, which keeps the window open.
                    Cv2.WaitKey(0);
			    }


            }

            private static void SetDiopter(IEccSignalFlowManager controller, float diopter)
            {
                controller.InputStage.StaticValue.SetDiopter(diopter);
            }

            private static Mat GetImage(VideoCapture camera)
            {
                // A fresh Mat on each call gives every stack entry its own frame instead of one
                // shared buffer.
                Mat frame = new Mat();
                
                camera.Read(frame);
                return frame;
            }


        }
	}
