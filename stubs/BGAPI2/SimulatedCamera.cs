// Stands in for a GenTL camera and its producer (the device behind the camera SDK BGAPI2), written from the features
// 023's GenICam driver reads and writes: size and offsets, pixel format, exposure, gain, white balance, acquisition and
// trigger, and the lens features of a camera with a focus-tunable lens. Its frames are a generated grey ramp that moves
// by a few pixels each frame; exposure time and gain set its brightness.
using System.Collections.Generic;
using System.Threading;
using BGAPI2.GenICam;

namespace BGAPI2
{
    /// <summary>
    /// The one simulated camera ("SIM00001", USB3 Vision) of the simulated GenTL producer. While acquisition runs it
    /// sends a frame to its data stream at the frame rate, or on each software trigger when the trigger mode is on.
    /// </summary>
    internal sealed class SimulatedCamera : Device
    {
        private const int SensorWidth = 1280;
        private const int SensorHeight = 960;

        private static readonly SimulatedCamera Camera = new SimulatedCamera();

        public static readonly System Producer =
            new System("Simulated GenTL producer", "Simulated", new Interface("Simulated USB3 Vision interface", Camera));

        private readonly DataStream _stream = new DataStream();
        private readonly SemaphoreSlim _trigger = new SemaphoreSlim(0);
        private readonly object _lock = new object();
        private bool _acquiring;
        private long _frame;

        private SimulatedCamera()
        {
            (Id, Vendor, Model, SerialNumber, TLType, DisplayName) =
                ("SIM-CAM-0001", "Simulated", "GenTL camera", "SIM00001", "U3V", "Simulated GenTL camera");
            DataStreams = new DataStreamList(_stream);
            string[] autoEntries = { "Off", "Once", "Continuous" };
            var features = new Dictionary<string, Node>
            {
                ["Width"] = new Node((long)SensorWidth, 16L, (long)SensorWidth, 16L),
                ["Height"] = new Node((long)SensorHeight, 16L, (long)SensorHeight, 16L),
                ["OffsetX"] = new Node(0L, 0L, (long)SensorWidth - 16, 16L),
                ["OffsetY"] = new Node(0L, 0L, (long)SensorHeight - 16, 16L),
                ["PixelFormat"] = new Node("BGR8", "Mono8", "BGR8"),
                ["ExposureTime"] = new Node(10000.0, 20.0, 1000000.0),
                ["ExposureAuto"] = new Node("Off", autoEntries),
                ["Gain"] = new Node(0.0, 0.0, 24.0),
                ["GainAuto"] = new Node("Off", autoEntries),
                ["Gamma"] = new Node(1.0, 0.25, 4.0),
                ["BalanceWhiteAuto"] = new Node("Off", autoEntries),
                ["AcquisitionMode"] = new Node("Continuous", "SingleFrame", "Continuous"),
                ["AcquisitionFrameRate"] = new Node(10.0, 1.0, 30.0),
                ["AcquisitionFrameRateEnable"] = new Node(true),
                ["AcquisitionStart"] = new Node(Start),
                ["AcquisitionStop"] = new Node(Stop),
                ["AcquisitionAbort"] = new Node(Stop),
                ["TriggerMode"] = new Node("Off", "Off", "On"),
                ["TriggerSource"] = new Node("Software", "Software", "Line0"),
                ["TriggerSoftware"] = new Node(() => { _trigger.Release(); }),
                ["LensConnection"] = new Node("Connect", "Connect", "NotConnect"),
                ["LensStatus"] = new Node(() => RemoteNodeList["LensConnection"].Value == "Connect" ? "Ready" : "Error"),
                ["LensSerialNumber"] = new Node("SIMLENS1"),
                ["LensTemperature"] = new Node(25.0),
                ["LensMode"] = new Node("PowerMode", "CurrentMode", "PowerMode"),
                ["ConfigData"] = new Node("EepromConfigData", "EepromConfigData", "ManualConfigData"),
                ["FocalPower"] = new Node(0.0, -2.0, 3.0),
                ["LensPower"] = new Node(0.0, -2.0, 3.0),
                ["LensCurrent"] = new Node(0.0, -250.0, 250.0),
                ["MaxPositiveCurrent"] = new Node(250.0, 0.0, 300.0),
                ["MaxNegativeCurrent"] = new Node(250.0, 0.0, 300.0),
                ["ResultingPower"] = new Node(() => RemoteNodeList["LensMode"].Value == "PowerMode" ? RemoteNodeList["LensPower"].Value : 0.0),
                ["ResultingCurrent"] = new Node(() => RemoteNodeList["LensMode"].Value == "CurrentMode" ? RemoteNodeList["LensCurrent"].Value : 0.0),
                ["FocusAuto"] = new Node("Off", "Off", "Once", "Continuous", "On", "Auto"),
                ["AutoFocusReset"] = new Node(() => { RemoteNodeList["FocusAuto"].Value = "Off"; }),
                ["AutoFocusROISelector"] = new Node("ROI1", "ROI1", "ROI2", "ROI3", "AutoFocusROI", "AoI3", "AFROI8"),
                ["AutoFocusROIOffsetX"] = new Node(0L, 0L, (long)SensorWidth),
                ["AutoFocusROIOffsetY"] = new Node(0L, 0L, (long)SensorHeight),
                ["AutofocusAOISize"] = new Node("M", "XL", "L", "M", "S"),
                ["AOIOffsetX"] = new Node(0L, 0L, (long)SensorWidth),
                ["AOIOffsetY"] = new Node(0L, 0L, (long)SensorHeight),
                ["AutofocusFrameCount"] = new Node(10L, 1L, 100L),
                ["StartPower"] = new Node(-2.0, -2.0, 3.0),
                ["StopPower"] = new Node(3.0, -2.0, 3.0),
                ["StartCurrent"] = new Node(-250.0, -250.0, 250.0),
                ["StopCurrent"] = new Node(250.0, -250.0, 250.0),
                ["FocusStepper"] = new Node(0L, 0L, 1000L),
                ["FocusStepperLowerLimit"] = new Node(0L, 0L, 1000L),
                ["FocusStepperUpperLimit"] = new Node(1000L, 0L, 1000L),
                ["FocusInitialize"] = new Node("Off"),
                ["OeLensControlEnabled"] = new Node(true),
                ["OeAutofocusEnabled"] = new Node(false),
                ["OeAutofocus"] = new Node(() => { RemoteNodeList["OeAutofocusStatus"].Value = "Finished"; }),
                ["OeAutofocusStatus"] = new Node("Idle")
            };
            foreach (var feature in features)
                RemoteNodeList.Add(feature.Key, feature.Value);
        }

        private string Text(string feature) => (string)RemoteNodeList[feature].Value;

        private double Number(string feature) => global::System.Convert.ToDouble(RemoteNodeList[feature].Value);

        private void Start()
        {
            lock (_lock)
            {
                if (_acquiring)
                    return;
                _acquiring = true;
            }

            new Thread(Acquire) { IsBackground = true, Name = "Simulated camera" }.Start();
        }

        private void Stop()
        {
            lock (_lock)
                _acquiring = false;
        }

        private bool Acquiring
        {
            get
            {
                lock (_lock)
                    return _acquiring;
            }
        }

        /// <summary>Sends frames until acquisition stops; a single-frame acquisition stops after its frame.</summary>
        private void Acquire()
        {
            while (Acquiring)
            {
                if (Text("TriggerMode") == "On")
                {
                    if (!_trigger.Wait(100))
                        continue;
                }
                else
                    Thread.Sleep((int)(1000 / Number("AcquisitionFrameRate")));

                if (!Acquiring)
                    break;
                SendFrame();
                if (Text("AcquisitionMode") == "SingleFrame")
                    Stop();
            }
        }

        private void SendFrame()
        {
            int width = (int)Number("Width"), height = (int)Number("Height");
            int offsetX = (int)Number("OffsetX"), offsetY = (int)Number("OffsetY");
            bool colour = Text("PixelFormat") == "BGR8";
            int channels = colour ? 3 : 1;
            // Brightness grows with exposure time and gain (in dB), full at 10 ms and 0 dB.
            double brightness = global::System.Math.Min(1.0, Number("ExposureTime") / 10000.0 * global::System.Math.Pow(10, Number("Gain") / 20));
            long shift = 4 * _frame++;
            var pixels = new byte[width * height * channels];
            for (int y = 0; y < height; y++)
            for (int x = 0; x < width; x++)
            {
                var grey = (byte)(((x + offsetX + y + offsetY + shift) & 0xFF) * brightness);
                for (int channel = 0; channel < channels; channel++)
                    pixels[(y * width + x) * channels + channel] = grey;
            }

            _stream.Deliver(colour ? "BGR8" : "Mono8", width, height, pixels, SensorWidth * SensorHeight * 3);
        }
    }
}
