/*
 * Wraps one camera reached through the BGAPI2 GenTL stack, exposing its GenICam feature nodes as
 * typed getters and setters and its images as OpenCV Mats or raw byte images. Connect finds the
 * device by producer display name and id, opens it, opens its first data stream with four queued
 * buffers, and starts in event mode, where complete frames are decoded and handed to the
 * registered callbacks on a pool thread. UnregisterNewBufferEvent switches to polling with a
 * software trigger, after which GetMatImage and GetImage fire the trigger and wait for one filled
 * buffer; RegisterNewBufferEvent switches back. Buffers taken from the stream are requeued after
 * use, and event frames that arrive while an earlier frame's callback task is still running are
 * requeued without being decoded. Most feature accessors first check that the node exists and
 * return null, 0 or a default, or write nothing, when it does not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using BGAPI2;
using BGAPI2.Events;
using BGAPI2.GenICam;
using GeneralModuleCore.Dtos;
using GenICamModuleSdk.Device;
using log4net;
using OpenCvSharp;
using LorsaLix.Device;
using ECameraSettingOption = GenICamModuleSdk.Device.ECameraSettingOption;
using ECameraDiagonals = GenICamModuleSdk.Device.ECameraDiagonals;
using ECameraAxis = GenICamModuleSdk.Device.ECameraAxis;
using ECameraBinningMode = GenICamModuleSdk.Device.ECameraBinningMode;

namespace GenICamModuleSdk.Device
{
    /// <summary>
    /// Most members dereference _device, _dataStream or _bufferList without a null check, so
    /// Connect must have succeeded before they are called.
    /// </summary>
    public class GenICamDeviceDriver : IGenICamGeneralDeviceDriver
    {
        /// <summary>
        /// Set by GetDevice inside Connect; it is null when no device matched, and the Open call
        /// that follows then throws, so Connect returns false.
        /// </summary>
        private BGAPI2.Device _device;
        
        /// <summary>
        /// Guards _processing, which the event handler, the callback tasks started by InvokeNewMat
        /// and Stop all read or write from different threads.
        /// </summary>
        private object _lock = new object();
        
        /// <summary>
        /// Device id kept from the last Connect so Reconnect can look the same device up again.
        /// </summary>
        private string _id;

        /// <summary>
        /// Multicast delegate built by AddOnImageGrabEvent; each decoded frame is passed to it on a
        /// pool thread.
        /// </summary>
        private Action<Mat> _onImageGrab;

        /// <summary>
        /// First stream in the device's stream list, opened in RegisterDataStreamEvent and closed
        /// by CloseDataStream.
        /// </summary>
        private DataStream _dataStream;
        
        /// <summary>
        /// Holds the four buffers added in RegisterDataStreamEvent; ContinuousShot requeues them
        /// and ClearBuffers revokes them.
        /// </summary>
        private BufferList _bufferList;
        
        /// <summary>
        /// Interface under which GetDevice found the device; IsConnected refreshes its device list,
        /// and Disconnect closes it once none of its devices is open.
        /// </summary>
        private BGAPI2.Interface _mInterface;

        /// <summary>
        /// Its DisplayName is what Reconnect passes back as the producer name, and Disconnect
        /// closes it once none of its interfaces is open.
        /// </summary>
        private BGAPI2.System _mSystem;
        
        /// <summary>
        /// True from the moment an event frame is handed to InvokeNewMat until its task finishes;
        /// while it is true, the event handler requeues new buffers without decoding them.
        /// </summary>
        private bool _processing;

        /// <summary>
        /// Set from IsConnected at the end of Connect and cleared by Disconnect; Disconnect returns
        /// at once while it is false.
        /// </summary>
        private bool _connected;

        private static readonly ILog Logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);
        /// <summary>
        /// ipPair must be a CameraIpAddressPortPair; any other type throws InvalidCastException,
        /// which is logged and yields false, as does any failure in the steps below.
        /// </summary>
        public bool Connect(IIpAddressPortPair ipPair)
        {
            try
            {
                _device = GetDevice(ipPair.Id, ((CameraIpAddressPortPair)ipPair).GenTlProducer );
                _id = ipPair.Id;
                _device.Open();

                // Runs after Open because it reads the device's data streams and writes its remote
                // TriggerMode node.
                RegisterDataStreamEvent();

                // Starts a one-time white balance on every connect, when the camera offers that
                // entry.
                SetInitializationParameters();

                // The result depends on a fresh device list refresh as well as on Open having
                // succeeded.
                _connected = IsConnected();

                return _connected;
            }
            catch (System.Exception e)
            {
                Logger.Error(e);
                return false;
            }
        }

        private void SetInitializationParameters()
        {
            SetBalanceWhiteAuto(ECameraSettingOption.Once);
        }

        /// <summary>
        /// Writes nothing unless the node exists, is writable and lists the requested entry; the
        /// string written is the entry name, e.g. Continuous writes "Continuous".
        /// </summary>
        public void SetBalanceWhiteAuto(ECameraSettingOption option)
        {
            if (_device.RemoteNodeList.GetNodePresent("BalanceWhiteAuto") &&
                _device.RemoteNodeList["BalanceWhiteAuto"].IsWriteable)
            {
                // Query possible enum entries of the node
                var enumNodeList = _device.RemoteNodeList["BalanceWhiteAuto"].EnumNodeList;
                switch (option)
                {
                    case ECameraSettingOption.Off:
                        if (enumNodeList.GetNodePresent("Off"))
                            _device.RemoteNodeList["BalanceWhiteAuto"].Value = "Off";
                        break;

                    case ECameraSettingOption.Once:
                        if (enumNodeList.GetNodePresent("Once"))
                            _device.RemoteNodeList["BalanceWhiteAuto"].Value = "Once";
                        break;

                    case ECameraSettingOption.Continuous:
                        if (enumNodeList.GetNodePresent("Continuous"))
                            _device.RemoteNodeList["BalanceWhiteAuto"].Value = "Continuous";
                        break;
                }
            }
        }

        /// <summary>
        /// Only checks presence; writability is checked separately in SetBalanceWhiteAuto.
        /// </summary>
        public bool IsWhiteBalanceSupported()
        {
            return _device.RemoteNodeList.GetNodePresent("BalanceWhiteAuto");
        }

        /// <summary>
        /// Unlike GetAutoGain and GetAutoExposure, an absent node yields Off rather than null, and
        /// any unknown entry string also maps to Off.
        /// </summary>
        public ECameraSettingOption GetBalanceWhiteAuto()
        {
            if (!_device.RemoteNodeList.GetNodePresent("BalanceWhiteAuto"))
                return ECameraSettingOption.Off;

            var value = _device.RemoteNodeList["BalanceWhiteAuto"].Value;
            if (value == "Once")
                return ECameraSettingOption.Once;
            else if (value == "Off")
                return ECameraSettingOption.Off;
            else if (value == "Continuous")
                return ECameraSettingOption.Continuous;
            else
                return ECameraSettingOption.Off;
        }


        /// <summary>
        /// Prepares free-running event delivery. The four buffers are added and all queued before
        /// the handler is attached, so frames have somewhere to land once acquisition runs;
        /// acquisition itself is started later by ContinuousShot, not here.
        /// </summary>
        private void RegisterDataStreamEvent()
        {
            DataStreamList dataStreamList = _device.DataStreams;
            // Refresh fills the list that First reads below; a device with no streams makes First
            // throw, which ends Connect with false.
            dataStreamList.Refresh();

            _dataStream = dataStreamList.Values.First();
            _dataStream.Open();

            _bufferList = _dataStream.BufferList;

            // Four buffers let the camera fill some while others are being decoded; each is
            // requeued after processing so the pool keeps circulating.
            int bufferCount = 4;

            for (int i = 0; i < bufferCount; i++)
            {
                BGAPI2.Buffer buffer = new BGAPI2.Buffer();
                _bufferList.Add(buffer);
            }

            foreach (KeyValuePair<string, BGAPI2.Buffer> pair in _bufferList)
            {
                pair.Value.QueueBuffer();
            }

            // Trigger off makes the camera free-run, which this mode relies on since nothing fires
            // a software trigger while events are delivered.
            _device.RemoteNodeList["TriggerMode"].Value = "Off";

            _dataStream.NewBufferEvent += mDataStream_NewBufferEvent;

            // Buffers now arrive through NewBufferEvent; ResetEventMode and
            // UnregisterNewBufferEvent later switch the stream to POLLING.
            _dataStream.RegisterNewBufferEvent(EventMode.EVENT_HANDLER);
        }

        /// <summary>
        /// Called by the data stream for each new buffer. A frame is decoded only when no earlier
        /// frame's callback task is still running; otherwise, or when the frame is incomplete, the
        /// buffer goes straight back to the queue. Exceptions, including the ArgumentException
        /// BufferToMat raises for an unknown pixel format, are logged and swallowed.
        /// </summary>
        private void mDataStream_NewBufferEvent(Object sender, NewBufferEventArgs mDsEvent)
        {
            try
            {
                var buffer = mDsEvent.BufferObj;
                lock (_lock)
                {
                    if (!_processing)
                    {
                        // The flag is claimed under the same lock that tested it; the null and
                        // incomplete paths below clear it again, while a decoded frame leaves it
                        // set for InvokeNewMat's task to clear.
                        _processing = true;
                        if (buffer == null)
                        {
                            _processing = false;
                            return;
                        }

                        if (!buffer.IsIncomplete)
                        {
                            var frame = BufferToMat(buffer);
                            // The callback gets a clone, as in GetMatImage, because the buffer is
                            // requeued below while the callback may still run.
                            InvokeNewMat(frame.Clone());
                            // The local frame can be disposed at once because the callback task
                            // owns its own clone.
                            frame.Dispose();
                        }
                        else
                            _processing = false;
                    }
                }
                // Reached for skipped, incomplete and decoded frames alike, outside the lock,
                // returning the buffer to the stream so the pool of four does not drain.
                buffer.QueueBuffer();
            }
            catch (System.Exception e)
            {
                Logger.Error(e);
                return;
            }
        }

        /// <summary>
        /// Converts the buffer's GenICam pixel format into an OpenCV Mat. Non-Bayer formats wrap
        /// the buffer memory with a row step of width times bytes per pixel, so the result is valid
        /// only until the buffer is requeued; Bayer formats are demosaiced into a new BGR Mat.
        /// Formats not listed here throw ArgumentException.
        /// </summary>
        private Mat BufferToMat(BGAPI2.Buffer mBufferFilled)
        {
            if (mBufferFilled.PixelFormat == "Mono8")
            {
                // Mono8 has one byte per pixel, so the step equals the width, e.g. 1280 bytes for
                // a 1280-pixel row; rows are read as having no padding.
                var mat1 = Mat.FromPixelData((int)mBufferFilled.Height, (int)mBufferFilled.Width, MatType.CV_8UC1,
                    (IntPtr)(mBufferFilled.MemPtr + (long)mBufferFilled.ImageOffset),
                    (int)mBufferFilled.Width);
                return mat1;
            }
            else if (mBufferFilled.PixelFormat == "BGR8" || mBufferFilled.PixelFormat == "BGR8Packed")
            {
                // Three bytes per pixel: a 640-pixel row has a step of 1920 bytes.
                var mat1 = Mat.FromPixelData((int)mBufferFilled.Height, (int)mBufferFilled.Width, MatType.CV_8UC3,
                    (IntPtr)(mBufferFilled.MemPtr + (long)mBufferFilled.ImageOffset),
                    (int)mBufferFilled.Width * 3);
                return mat1;
            }
            else if (mBufferFilled.PixelFormat == "BayerRG8" || mBufferFilled.PixelFormat == "BayerGB8")
            {
                // The raw mosaic is read as single-channel 8-bit before demosaicing.
                var mat1 = Mat.FromPixelData((int)mBufferFilled.Height, (int)mBufferFilled.Width, MatType.CV_8UC1,
                    (IntPtr)(mBufferFilled.MemPtr + (long)mBufferFilled.ImageOffset),
                    (int)mBufferFilled.Width);
                // CvtColor fills this new Mat with the 3-channel result, so the returned Mat does
                // not point into the buffer.
                var mat2 = new Mat();

                //convert color
                if (mBufferFilled.PixelFormat == "BayerRG8")
                    Cv2.CvtColor(mat1, mat2, ColorConversionCodes.BayerBG2BGR);
                else if (mBufferFilled.PixelFormat == "BayerGB8")
                    Cv2.CvtColor(mat1, mat2, ColorConversionCodes.BayerGR2BGR);

                return mat2;
            }
            else if (mBufferFilled.PixelFormat == "Mono16")
            {
                // Two bytes per pixel: a 640-pixel row has a step of 1280 bytes.
                Mat mat1 = Mat.FromPixelData((int)mBufferFilled.Height, (int)mBufferFilled.Width, MatType.CV_16UC1,
                    (IntPtr)(mBufferFilled.MemPtr + (long)mBufferFilled.ImageOffset),
                    (int)mBufferFilled.Width * 2);
                return mat1;
            }
            else if (mBufferFilled.PixelFormat == "Mono12")
            {
                //create Mat object (12Bit packed in 16Bit container => 2byte per pixel)
                Mat mat1 = Mat.FromPixelData((int)mBufferFilled.Height, (int)mBufferFilled.Width, MatType.CV_16UC1,
                    mBufferFilled.MemPtr,
                    (int)mBufferFilled.Width * 2);

                //Fill the unused bits (left side) with zeros
                mat1.ConvertTo(mat1, MatType.CV_16UC1, 16, 0);
                // Scaling by 16 moves 12-bit samples to the top of the 16-bit range: the maximum
                // 4095 becomes 65520.
                return mat1;
            }
            else if (mBufferFilled.PixelFormat == "Mono10" || mBufferFilled.PixelFormat == "BayerRG10" ||
                     mBufferFilled.PixelFormat == "BayerGB10")
            {
                //create Mat object (10Bit packed in 16Bit container => 2byte per pixel)
                Mat mat1 = Mat.FromPixelData((int)mBufferFilled.Height, (int)mBufferFilled.Width, MatType.CV_16UC1,
                    mBufferFilled.MemPtr,
                    (int)mBufferFilled.Width * 2);

                //Fill the unused bits (left side) with zeros
                mat1.ConvertTo(mat1, MatType.CV_16UC1, 64, 0);

                // Scaling by 64 moves 10-bit samples to the top of 16 bits: 1023 becomes 65472.
                // BayerRG10 and BayerGB10 come back as this scaled single-channel mosaic, without
                // demosaicing.
                return mat1;
            }
            else if (mBufferFilled.PixelFormat == "BGR16")
            {
                var mat1 = Mat.FromPixelData((int)mBufferFilled.Height, (int)mBufferFilled.Width, MatType.CV_16UC3,
                    (IntPtr)(mBufferFilled.MemPtr + (long)mBufferFilled.ImageOffset),
                    (int)mBufferFilled.Width * 3 * 2);
                // Six bytes per pixel, three 16-bit channels: a 640-pixel row has a step of 3840
                // bytes.
                return mat1;
            }
            else if (mBufferFilled.PixelFormat == "BGR12")
            {
                var mat1 = Mat.FromPixelData((int)mBufferFilled.Height, (int)mBufferFilled.Width, MatType.CV_16UC3,
                    (IntPtr)(mBufferFilled.MemPtr + (long)mBufferFilled.ImageOffset),
                    (int)mBufferFilled.Width * 3 * 2);

                //Fill the unused bits (left side) with zeros
                mat1.ConvertTo(mat1, MatType.CV_16UC3, 16, 0);

                // Each of the three 12-bit channels is scaled by 16, as in Mono12.
                return mat1;
            }
            else if (mBufferFilled.PixelFormat == "BayerRG12" || mBufferFilled.PixelFormat == "BayerGB12")
            {
                //create Mat object (12Bit packed in 16Bit container => 2byte per pixel)
                Mat mat1 = Mat.FromPixelData((int)mBufferFilled.Height, (int)mBufferFilled.Width, MatType.CV_16UC1,
                    (IntPtr)(mBufferFilled.MemPtr + (long)mBufferFilled.ImageOffset),
                    (int)mBufferFilled.Width * 2);

                //Fill the unused bits (left side) with zeros
                mat1.ConvertTo(mat1, MatType.CV_16UC1, 16, 0);

                // Demosaicing runs on the already scaled 16-bit mosaic, so the BGR result keeps
                // 16-bit depth.
                var mat2 = new Mat();

                //convert color
                if (mBufferFilled.PixelFormat == "BayerRG12")
                    Cv2.CvtColor(mat1, mat2, ColorConversionCodes.BayerBG2BGR);
                else if (mBufferFilled.PixelFormat == "BayerGB12")
                    Cv2.CvtColor(mat1, mat2, ColorConversionCodes.BayerGR2BGR);

                return mat2;
            }

            // Callers catch this and log it; GetMatImage then uses up a retry.
            throw new ArgumentException("Unsupported");
        }


        /// <summary>
        /// Searches systems whose DisplayName equals the producer name, then each of their
        /// interfaces, for a device whose Id equals ipPairId. A system or interface opened only for
        /// the search is closed again when it holds no match, while the pair holding the match
        /// stays open and is stored in _mSystem and _mInterface. Returns null when nothing matches;
        /// the device itself is not opened here.
        /// </summary>
        private BGAPI2.Device GetDevice(string ipPairId, string genTlProducer)
        {
            SystemList.Instance.Refresh();
            foreach (BGAPI2.System systemBase in SystemList.Instance.Values)
            {
                if (systemBase.DisplayName != genTlProducer)
                    continue;

                // Remembered so a system opened only for this search can be closed again if it
                // holds no match.
                var originallyOpen = systemBase.IsOpen;
                if (!originallyOpen)
                {
                    systemBase.Open();
                }

                // The Refresh arguments are discovery timeouts: 100 for the interface list here,
                // 200 for each interface's device list below.
                systemBase.Interfaces.Refresh(100);

                foreach (BGAPI2.Interface face in systemBase.Interfaces.Values)
                {
                    var faceWasOpen = face.IsOpen;
                    if (!faceWasOpen)
                        face.Open();

                    face.Devices.Refresh(200);
                    foreach (BGAPI2.Device dev in face.Devices.Values)
                    {
                        // The interpolated string is ipPairId itself; the comparison is exact and
                        // case-sensitive.
                        if (dev.Id == $"{ipPairId}")
                        {
                            // Returning here skips the close calls below, so this interface and
                            // system stay open for the device until Disconnect closes them.
                            _mInterface = face;
                            _mSystem = systemBase;
                            return dev;
                        }
                    }
                    if (!faceWasOpen)
                        face.Close();
                }

                if (!originallyOpen)
                {
                    systemBase.Close();
                }

            }
            return null;
        }

        /// <summary>
        /// Tears down in two separate try blocks, so a failure while closing the stream still lets
        /// the device, interface and system close. The interface is closed only if none of its
        /// devices is still open, and the system only if none of its interfaces is, so parents
        /// still used by other open devices are left as they are.
        /// </summary>
        public void Disconnect()
        {
            if(!_connected) return;
            try
            {
                if(_device == null) return;
                
                CloseDataStream();
                
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }

            try
            {
                _device?.Close();
                if (_mInterface.Devices.Values.All(dev => !dev.IsOpen))
                {
                    _mInterface.Close();
                }

                if (_mSystem.Interfaces.Values.All(inter => !inter.IsOpen))
                {
                    _mSystem.Close();
                }

                // Cleared only after every close step succeeded, so after a failed close
                // Disconnect can run again.
                _connected = false;
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        /// <summary>
        /// Stops acquisition, takes every buffer out of the queue, leaves event mode, revokes the
        /// buffers and closes the stream; revoking comes after discarding so no buffer is still
        /// queued when it is removed.
        /// </summary>
        private void CloseDataStream()
        {
            Stop();
                
            _bufferList.DiscardAllBuffers();

            ResetEventMode();
                
            ClearBuffers();

            _dataStream.Close();
        }

        /// <summary>
        /// Takes the first entry on each pass instead of enumerating, because revoking removes
        /// entries from the list being walked; the loop ends when the list is empty.
        /// </summary>
        private void ClearBuffers()
        {
            while (_bufferList.Count > 0)
            {
                BGAPI2.Buffer firstBuffer = _bufferList.Values.First();
                _bufferList.RevokeBuffer(firstBuffer);
            }
        }

        /// <summary>
        /// Used during teardown; unlike UnregisterNewBufferEvent it keeps the NewBufferEvent
        /// subscription and leaves the trigger settings untouched.
        /// </summary>
        private void ResetEventMode()
        {
            _dataStream.UnregisterNewBufferEvent();

            _dataStream.RegisterNewBufferEvent(EventMode.POLLING);
        }

        /// <summary>
        /// Refreshes the interface's device list and requires both that the device id is still
        /// listed and that the handle is open; a device missing after the refresh reads as
        /// disconnected even while its handle is open. The non-short-circuit &amp; evaluates both
        /// sides.
        /// </summary>
        public bool IsConnected()
        {
            _mInterface.Devices.Refresh(100);
            var containsKey = _mInterface.Devices.Keys.Any(key => key.Equals(_device.Id));

            return _device.IsOpen & containsKey;
        }

        /// <summary>
        /// Returns at once while the link still checks out. Otherwise tears down and connects
        /// again; the bool from Connect is ignored in favour of a fresh IsConnected check. The
        /// first IsConnected call sits outside the try, so an exception from it reaches the caller.
        /// </summary>
        public bool Reconnect()
        {
            if (IsConnected())
                return true;
            try
            {
                Disconnect();
                // The pair is rebuilt from stored state: the id from the last Connect and the
                // system's DisplayName, which GetDevice compares against the producer name.
                Connect(new CameraIpAddressPortPair(new IpAddressPortPair(null, 0, _id), _mSystem.DisplayName));
                return IsConnected();
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return false;
            }
        }

        /// <summary>
        /// Writes without checking that the node or entry exists; a mode other than the two listed
        /// writes nothing.
        /// </summary>
        public void SetAcquireMode(EAcquisitionMode mode)
        {
            switch (mode)
            {
                case EAcquisitionMode.SingleFrame:
                {
                    _device.RemoteNodeList["AcquisitionMode"].Value = "SingleFrame";
                    break;
                }
                case EAcquisitionMode.Continuous:
                {
                    _device.RemoteNodeList["AcquisitionMode"].Value = "Continuous";
                    break;
                }
            }
        }

        /// <summary>
        /// Prefers AcquisitionFrameRate and falls back to AcquisitionFrameRateAbs, whichever the
        /// camera exposes; null when neither exists. GetFrameRateMax and GetFrameRateMin follow the
        /// same order.
        /// </summary>
        public double? GetFrameRate()
        {
            if (_device.RemoteNodeList.GetNodePresent("AcquisitionFrameRate"))
                return _device.RemoteNodeList["AcquisitionFrameRate"].Value;
            if (_device.RemoteNodeList.GetNodePresent("AcquisitionFrameRateAbs"))
                return _device.RemoteNodeList["AcquisitionFrameRateAbs"].Value;

            return null;
        }

        public double? GetFrameRateMax()
        {
            if (_device.RemoteNodeList.GetNodePresent("AcquisitionFrameRate"))
                return _device.RemoteNodeList["AcquisitionFrameRate"].Max;
            if (_device.RemoteNodeList.GetNodePresent("AcquisitionFrameRateAbs"))
                return _device.RemoteNodeList["AcquisitionFrameRateAbs"].Max;

            return null;
        }

        public double? GetFrameRateMin()
        {
            if (_device.RemoteNodeList.GetNodePresent("AcquisitionFrameRate"))
                return _device.RemoteNodeList["AcquisitionFrameRate"].Min;
            if (_device.RemoteNodeList.GetNodePresent("AcquisitionFrameRateAbs"))
                return _device.RemoteNodeList["AcquisitionFrameRateAbs"].Min;

            return null;
        }

        /// <summary>
        /// Ignored on cameras without the enable node.
        /// </summary>
        public void SetFrameRateEnabled(bool value)
        {
            if (_device.RemoteNodeList.GetNodePresent("AcquisitionFrameRateEnable"))
                _device.RemoteNodeList["AcquisitionFrameRateEnable"].Value = value;
        }

        /// <summary>
        /// Null separates an absent node from a node that reads false.
        /// </summary>
        public bool? GetFrameRateEnabled()
        {
            if (_device.RemoteNodeList.GetNodePresent("AcquisitionFrameRateEnable"))
                return _device.RemoteNodeList["AcquisitionFrameRateEnable"].Value;

            return null;
        }

        /// <summary>
        /// Same pattern as SetBalanceWhiteAuto, but writability is not checked; entries the camera
        /// does not list are skipped.
        /// </summary>
        public void SetAutoGain(ECameraSettingOption cameraSettingOption)
        {
            if (_device.RemoteNodeList.GetNodePresent("GainAuto"))
            {
                // Query possible enum entries of the node
                var enumNodeList = _device.RemoteNodeList["GainAuto"].EnumNodeList;
                switch (cameraSettingOption)
                {
                    case ECameraSettingOption.Off:
                        if (enumNodeList.GetNodePresent("Off"))
                            _device.RemoteNodeList["GainAuto"].Value = "Off";
                        break;

                    case ECameraSettingOption.Once:
                        if (enumNodeList.GetNodePresent("Once"))
                            _device.RemoteNodeList["GainAuto"].Value = "Once";
                        break;

                    case ECameraSettingOption.Continuous:
                        if (enumNodeList.GetNodePresent("Continuous"))
                            _device.RemoteNodeList["GainAuto"].Value = "Continuous";
                        break;
                }
            }
        }

        /// <summary>
        /// Returns null both when the node is absent and when it holds an entry other than the
        /// three known ones.
        /// </summary>
        public ECameraSettingOption? GetAutoGain()
        {
            if (_device.RemoteNodeList.GetNodePresent("GainAuto"))
            {
                // query possible enum entries of the node
                var value = _device.RemoteNodeList["GainAuto"].Value;
                if (value == "Once")
                    return ECameraSettingOption.Once;
                else if (value == "Off")
                    return ECameraSettingOption.Off;
                else if (value == "Continuous")
                    return ECameraSettingOption.Continuous;
            }


            return null;
        }

        /// <summary>
        /// Gain first, then GainAbs, and GetGainMin follows the same order; GetGainFactor and
        /// SetGainFactor use Gain only.
        /// </summary>
        public double? GetGainMax()
        {
            if (_device.RemoteNodeList.GetNodePresent("Gain"))
                return _device.RemoteNodeList["Gain"].Max;
            if (_device.RemoteNodeList.GetNodePresent("GainAbs"))
                return _device.RemoteNodeList["GainAbs"].Max;

            return null;
        }

        public double? GetGainMin()
        {
            if (_device.RemoteNodeList.GetNodePresent("Gain"))
                return _device.RemoteNodeList["Gain"].Min;
            if (_device.RemoteNodeList.GetNodePresent("GainAbs"))
                return _device.RemoteNodeList["GainAbs"].Min;

            return null;
        }

        /// <summary>
        /// Null when the camera has no Gamma node; GetGammaMax works the same way.
        /// </summary>
        public double? GetGammaMin()
        {
            if (_device.RemoteNodeList.GetNodePresent("Gamma"))
                return _device.RemoteNodeList["Gamma"].Min;

            return null;
        }

        public double? GetGammaMax()
        {
            if (_device.RemoteNodeList.GetNodePresent("Gamma"))
                return _device.RemoteNodeList["Gamma"].Max;

            return null;
        }

        /// <summary>
        /// The value goes to BinningVertical for any diagonal other than Horizontal. There is no
        /// presence check here; GetBinningAllowed tells whether both nodes exist.
        /// </summary>
        public void SetBinning(ECameraDiagonals diagonal, int horizontalBinningValue)
        {
            if (diagonal == ECameraDiagonals.Horizontal)
                _device.RemoteNodeList["BinningHorizontal"].Value = horizontalBinningValue;
            else
                _device.RemoteNodeList["BinningVertical"].Value = horizontalBinningValue;
        }

        /// <summary>
        /// Node limits are cast to int; GetBinningMax does the same for the upper limit.
        /// </summary>
        public int GetBinningMin(ECameraDiagonals diagonal)
        {
            if (diagonal == ECameraDiagonals.Horizontal)
                return (int)_device.RemoteNodeList["BinningHorizontal"].Min;
            else
                return (int)_device.RemoteNodeList["BinningVertical"].Min;
        }

        public int GetBinningMax(ECameraDiagonals diagonal)
        {
            if (diagonal == ECameraDiagonals.Horizontal)
                return (int)_device.RemoteNodeList["BinningHorizontal"].Max;
            else
                return (int)_device.RemoteNodeList["BinningVertical"].Max;
        }

        /// <summary>
        /// Any mode other than Average writes Sum.
        /// </summary>
        public void SetBinningMode(ECameraDiagonals diagonal,
            ECameraBinningMode binningMode)
        {
            var value = binningMode == ECameraBinningMode.Average ? "Average" : "Sum";

            if (diagonal == ECameraDiagonals.Horizontal)
                _device.RemoteNodeList["BinningHorizontalMode"].Value = value;
            else
                _device.RemoteNodeList["BinningVerticalMode"].Value = value;
        }

        /// <summary>
        /// Any entry string other than Average reads as Sum.
        /// </summary>
        public ECameraBinningMode GetBinningMode(
            ECameraDiagonals diagonal)
        {
            var value = diagonal == ECameraDiagonals.Horizontal
                ? _device.RemoteNodeList["BinningHorizontalMode"].Value
                : _device.RemoteNodeList["BinningVerticalMode"].Value;

            return value == "Average"
                ? ECameraBinningMode.Average
                : ECameraBinningMode.Sum;
        }

        public int GetBinning(ECameraDiagonals diagonal)
        {
            if (diagonal == ECameraDiagonals.Horizontal)
                return (int)_device.RemoteNodeList["BinningHorizontal"].Value;
            else
                return (int)_device.RemoteNodeList["BinningVertical"].Value;
        }

        public bool GetBinningAllowed()
        {
            return _device.RemoteNodeList.GetNodePresent("BinningHorizontal") &&
                   _device.RemoteNodeList.GetNodePresent("BinningVertical");
        }

        /// <summary>
        /// Reading the horizontal Min is a probe: if that access throws for any reason, decimation
        /// counts as unavailable. Only when it succeeds are both decimation nodes checked for
        /// presence.
        /// </summary>
        public bool GetSubSamplingAllowed()
        {
            try
            {
                var test = _device.RemoteNodeList["DecimationHorizontal"].Min;
            }
            catch
            {
                return false;
            }

            return _device.RemoteNodeList.GetNodePresent("DecimationHorizontal") &&
                   _device.RemoteNodeList.GetNodePresent("DecimationVertical");
        }

        /// <summary>
        /// The limit is cast to int and then widened to long for the return; GetSubSamplingMax does
        /// the same.
        /// </summary>
        public long GetSubSamplingMin(ECameraDiagonals diagonal)
        {
            if (diagonal == ECameraDiagonals.Horizontal)
                return (int)_device.RemoteNodeList["DecimationHorizontal"].Min;
            else
                return (int)_device.RemoteNodeList["DecimationVertical"].Min;
        }

        public long GetSubSamplingMax(ECameraDiagonals diagonal)
        {
            if (diagonal == ECameraDiagonals.Horizontal)
                return (int)_device.RemoteNodeList["DecimationHorizontal"].Max;
            else
                return (int)_device.RemoteNodeList["DecimationVertical"].Max;
        }

        /// <summary>
        /// These ROI getters read Width, Height, OffsetX and OffsetY without presence checks and
        /// cast the node values to int.
        /// </summary>
        public int GetWidthMin()
        {
            return (int)_device.RemoteNodeList["Width"].Min;
        }
        
        public int GetWidthMax()
        {
            return (int)_device.RemoteNodeList["Width"].Max;
        }

        public int GetWidth()
        {
            return (int)_device.RemoteNodeList["Width"].Value;
        }

        public int GetOffsetXMin()
        {
            return (int)_device.RemoteNodeList["OffsetX"].Min;
        }

        public int GetOffsetX()
        {
            return (int)_device.RemoteNodeList["OffsetX"].Value;
        }

        public int GetHeightMin()
        {
            return (int)_device.RemoteNodeList["Height"].Min;
        }

        public int GetHeight()
        {
            return (int)_device.RemoteNodeList["Height"].Value;
        }
        public int GetHeightMax()
        {
            return (int)_device.RemoteNodeList["Height"].Max;
        }

        public int GetOffsetYMin()
        {
            return (int)_device.RemoteNodeList["OffsetY"].Min;
        }

        public int GetOffsetY()
        {
            return (int)_device.RemoteNodeList["OffsetY"].Value;
        }

        /// <summary>
        /// False before Connect, while no stream exists yet.
        /// </summary>
        public bool IsGrabbing()
        {
            if (_dataStream != null && _dataStream.IsGrabbing)
                return true;

            return false;
        }

        /// <summary>
        /// The null-conditional returns null rather than throwing before Connect.
        /// </summary>
        public string GetCameraSerialNumber()
        {
            return _device?.SerialNumber;
        }

        /// <summary>
        /// Polling capture: starts continuous acquisition if needed, fires a software trigger when
        /// TriggerMode is On, waits up to 1000 for a filled buffer and decodes it. A missing or
        /// incomplete buffer, or any exception, leads to another attempt with one fewer retry, so
        /// the default of 3 allows four attempts before null. The caller owns the returned Mat and
        /// must dispose it.
        /// </summary>
        public Mat GetMatImage(int retries = 3)
        {

            BGAPI2.Buffer bufferFilled = null;
            try
            {
                // A caller can grab without having called ContinuousShot; acquisition keeps
                // running afterwards.
                if (!_dataStream.IsGrabbing)
                    ContinuousShot();

                // This holds only in the software-trigger setup made by UnregisterNewBufferEvent;
                // in free-run mode, frames arrive without a trigger.
                if ((string) _device.RemoteNodeList["TriggerMode"].Value == "On")
                    _device.RemoteNodeList["TriggerSoftware"].Execute();

                bufferFilled = _dataStream.GetFilledBuffer(1000);
                
                // A null buffer means the wait timed out; retries count down through recursion,
                // e.g. 3, 2, 1, 0, and at 0 the result is null.
                if (bufferFilled == null)
                    return retries > 0 ? GetMatImage(retries - 1) : null;
                if (!bufferFilled.IsIncomplete)
                {
                    var mat1 = BufferToMat(bufferFilled);
                    // The callback gets a clone because InvokeNewMat disposes what it is given;
                    // the caller gets a clone too, because the buffer mat1 points into is
                    // requeued below.
                    var copy = mat1.Clone();
                    // Callbacks added for event mode also receive frames grabbed by polling.
                    InvokeNewMat(copy);
                    var frame = mat1.Clone();
                    mat1.Dispose();
                    return frame;
                }

                return retries > 0 ? GetMatImage(retries - 1) : null;
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return retries > 0 ? GetMatImage(retries - 1) : null;
            }
            finally
            {
                // Runs after the return expression, including any recursive attempt, has been
                // evaluated, and gives the buffer back to the stream so the pool of four does not
                // run dry.
                bufferFilled?.QueueBuffer();
            }
            
        }

        /// <summary>
        /// Runs the callbacks on a thread-pool task so the caller is not blocked. The task disposes
        /// the Mat afterwards, so a callback that keeps the image must clone it. Exceptions from
        /// the callbacks are swallowed, including the NullReferenceException raised when no
        /// callback was ever added.
        /// </summary>
        private void InvokeNewMat(Mat copy)
        {
            Task.Run(() =>
            {
                try
                {
                    _onImageGrab.Invoke(copy);
                }
                catch
                {
                    // ignored
                }
                finally
                {
                    copy.Dispose();
                    // Clearing the flag re-enables decoding in the event handler, even when the
                    // callback threw.
                    lock (_lock)
                    {
                        _processing = false;
                    }
                }
            });
        }

        public string GetVendor()
        {
            return _device.Vendor;
        }

        /// <summary>
        /// Writes nothing on a camera that exposes only GainAbs or no gain node.
        /// </summary>
        public void SetGainFactor(double gain)
        {
            if (_device.RemoteNodeList.GetNodePresent("Gain"))
                _device.RemoteNodeList["Gain"].Value = gain;
        }

        public double? GetGainFactor()
        {
            if (_device.RemoteNodeList.GetNodePresent("Gain"))
                return _device.RemoteNodeList["Gain"].Value;
            return null;
        }

        public void SetGammaFactor(double gamma)
        {
            if(_device.RemoteNodeList.GetNodePresent("Gamma"))
                _device.RemoteNodeList["Gamma"].Value = gamma;
        }

        public double? GetGammaFactor()
        {
            if (_device.RemoteNodeList.GetNodePresent("Gamma"))
                return _device.RemoteNodeList["Gamma"].Value;

            return null;
        }

        /// <summary>
        /// Writes nothing unless AcquisitionFrameRate exists.
        /// </summary>
        public void SetFrameRate(double frameRate)
        {
            if (_device.RemoteNodeList.GetNodePresent("AcquisitionFrameRate"))
                _device.RemoteNodeList["AcquisitionFrameRate"].Value = frameRate;
        }

        /// <summary>
        /// Vertical for any diagonal other than Horizontal; there is no presence check, and
        /// GetSubSamplingAllowed reports whether decimation is available.
        /// </summary>
        public void SetSubSampling(ECameraDiagonals diagonal, long subSampling)
        {
            if (diagonal == ECameraDiagonals.Horizontal)
                _device.RemoteNodeList["DecimationHorizontal"].Value = subSampling;
            else
                _device.RemoteNodeList["DecimationVertical"].Value = subSampling;
        }

        /// <summary>
        /// Returns null for an absent node and also for a diagonal that is neither Horizontal nor
        /// Vertical.
        /// </summary>
        public long? GetSubSampling(ECameraDiagonals diagonal)
        {
            if (diagonal == ECameraDiagonals.Horizontal)
            {
                if (_device.RemoteNodeList.GetNodePresent("DecimationHorizontal"))
                    return _device.RemoteNodeList["DecimationHorizontal"].Value;
            } 
            else if (diagonal == ECameraDiagonals.Vertical)
            {
                if (_device.RemoteNodeList.GetNodePresent("DecimationVertical"))
                    return _device.RemoteNodeList["DecimationVertical"].Value;
            }

            return null;
        }

        /// <summary>
        /// X maps to ReverseX and every other axis to ReverseY; nothing is written if the camera
        /// lacks that node.
        /// </summary>
        public void SetMirrorAroundAxis(ECameraAxis axis, bool mirror)
        {
            var axisString = axis == ECameraAxis.X ? "ReverseX" : "ReverseY";
            if (_device.RemoteNodeList.GetNodePresent(axisString))
                _device.RemoteNodeList[axisString].Value = mirror;
        }

        /// <summary>
        /// The node must also be readable before its value is returned.
        /// </summary>
        public bool? GetMirrorAroundAxis(ECameraAxis axis)
        {
            var axisString = axis == ECameraAxis.X ? "ReverseX" : "ReverseY";
            if (_device.RemoteNodeList.GetNodePresent(axisString) && _device.RemoteNodeList[axisString].IsReadable)
                return _device.RemoteNodeList[axisString].Value;

            return null;
        }

        /// <summary>
        /// Same entry checks as SetAutoGain: an absent node or an unlisted entry writes nothing.
        /// </summary>
        public void SetAutoExposure(ECameraSettingOption cameraSettingOption)
        {
            if (!_device.RemoteNodeList.GetNodePresent("ExposureAuto"))
                return;

            // Query possible enum entries of the node
            var enumNodeList = _device.RemoteNodeList["ExposureAuto"].EnumNodeList;
            switch (cameraSettingOption)
            {
                case ECameraSettingOption.Off:
                    if (enumNodeList.GetNodePresent("Off"))
                        _device.RemoteNodeList["ExposureAuto"].Value = "Off";
                    break;

                case ECameraSettingOption.Once:
                    if (enumNodeList.GetNodePresent("Once"))
                        _device.RemoteNodeList["ExposureAuto"].Value = "Once";
                    break;

                case ECameraSettingOption.Continuous:
                    if (enumNodeList.GetNodePresent("Continuous"))
                        _device.RemoteNodeList["ExposureAuto"].Value = "Continuous";
                    break;
            }
        }

        /// <summary>
        /// Null only when the node is absent; an unknown entry reads as Off.
        /// </summary>
        public ECameraSettingOption? GetAutoExposure()
        {
            if (!_device.RemoteNodeList.GetNodePresent("ExposureAuto"))
                return null;

            // query possible enum entries of the node
            var value = _device.RemoteNodeList["ExposureAuto"].Value;
            if (value == "Once")
                return ECameraSettingOption.Once;

            return value == "Continuous" ? ECameraSettingOption.Continuous : ECameraSettingOption.Off;
        }

        /// <summary>
        /// ExposureTime first, then ExposureTimeAbs; the min and max getters use the same order.
        /// </summary>
        public double? GetExposureTime()
        {
            if (_device.RemoteNodeList.GetNodePresent("ExposureTime"))
                return _device.RemoteNodeList["ExposureTime"].Value;
            if (_device.RemoteNodeList.GetNodePresent("ExposureTimeAbs"))
                return _device.RemoteNodeList["ExposureTimeAbs"].Value;

            return null;
        }

        /// <summary>
        /// Unlike the getters, this writes both nodes when both exist.
        /// </summary>
        public void SetExposureTime(double exposureTime)
        {
            if (_device.RemoteNodeList.GetNodePresent("ExposureTime"))
                _device.RemoteNodeList["ExposureTime"].Value = exposureTime;
            if (_device.RemoteNodeList.GetNodePresent("ExposureTimeAbs"))
                _device.RemoteNodeList["ExposureTimeAbs"].Value = exposureTime;
        }

        public double? GetExposureTimeMax()
        {
            if (_device.RemoteNodeList.GetNodePresent("ExposureTime"))
                return _device.RemoteNodeList["ExposureTime"].Max;
            if (_device.RemoteNodeList.GetNodePresent("ExposureTimeAbs"))
                return _device.RemoteNodeList["ExposureTimeAbs"].Max;

            return null;
        }

        public double? GetExposureTimeMin()
        {
            if (_device.RemoteNodeList.GetNodePresent("ExposureTime"))
                return _device.RemoteNodeList["ExposureTime"].Min;
            if (_device.RemoteNodeList.GetNodePresent("ExposureTimeAbs"))
                return _device.RemoteNodeList["ExposureTimeAbs"].Min;

            return null;
        }

        /// <summary>
        /// Stops acquisition, zeroes the offsets, rounds each requested value down to its node's
        /// increment, and writes the size before the offsets, since the allowed offset range
        /// depends on the size. Acquisition is not restarted here; GetMatImage, GetImage or
        /// ContinuousShot restarts it.
        /// </summary>
        public void SetPixelSizeAndOffset(long width, long height, long offsetX, long offsetY)
        {
            Stop();
            //Offset need to be set on 0 so that dimensions can be changed
            SetCameraParameter("OffsetX", 0);
            SetCameraParameter("OffsetY", 0);

            // Integer division rounds down to a multiple of the increment: width 1001 with
            // increment 8 gives 1001 / 8 * 8 = 1000. incHeight holds the Width node's increment
            // and incWidth the Height node's, and each is applied to its own dimension.
            var incHeight = (int) _device.RemoteNodeList["Width"].Inc;
            width = width / incHeight * incHeight;
            var incWidth = (int) _device.RemoteNodeList["Height"].Inc;
            height = height / incWidth * incWidth;

            // Offsets are rounded the same way, e.g. 37 with increment 4 becomes 36.
            var incOffsetX = (int) _device.RemoteNodeList["OffsetX"].Inc;
            offsetX = offsetX / incOffsetX * incOffsetX;
            var incOffsetY = (int) _device.RemoteNodeList["OffsetY"].Inc;
            offsetY = offsetY / incOffsetY * incOffsetY;

            // SetCameraParameter skips absent nodes, so a missing node leaves that value
            // unchanged.
            SetCameraParameter("Width", (int) width);
            SetCameraParameter("Height", (int) height);
            SetCameraParameter("OffsetX", (int) offsetX);
            SetCameraParameter("OffsetY", (int) offsetY);
        }

        /// <summary>
        /// Does nothing when width and height already equal their maxima. An absent node reads as 0
        /// through GetCameraParameter, which differs from the maximum and forces the reset. Offsets
        /// are zeroed before the size grows so the full area fits.
        /// </summary>
        public void ResetPixelSizeAndOffset()
        {
            if (GetCameraParameter("Width") != (int) _device.RemoteNodeList["Width"].Max ||
                GetCameraParameter("Height") != (int) _device.RemoteNodeList["Height"].Max)
            {
                Stop();
                //Offset need to be set on 0 so that dimensions can be changed
                SetCameraParameter("OffsetX", 0);
                SetCameraParameter("OffsetY", 0);

                SetCameraParameter("Width", (int) _device.RemoteNodeList["Width"].Max);
                SetCameraParameter("Height", (int) _device.RemoteNodeList["Height"].Max);
            }
        }

        /// <summary>
        /// Takes an int only, and absent nodes are skipped without an error.
        /// </summary>
        public void SetCameraParameter(string parameter, int value)
        {
            if (_device.RemoteNodeList.GetNodePresent(parameter))
            {
                _device.RemoteNodeList[parameter].Value = value;
            }
        }

        /// <summary>
        /// Returns 0 for an absent node, which callers cannot tell apart from a real 0; the cast to
        /// double expects a numeric node. Many lens getters below rely on this.
        /// </summary>
        public double GetCameraParameter(string parameter)
        {
            if (_device.RemoteNodeList.GetNodePresent(parameter))
            {
                return (double) _device.RemoteNodeList[parameter].Value;
            }

            return 0;
        }

        /// <summary>
        /// Combines with earlier handlers; adding the same one twice makes it run twice per frame,
        /// and no method removes a handler.
        /// </summary>
        public void AddOnImageGrabEvent(Action<Mat> onImageGrab)
        {
            _onImageGrab += onImageGrab;
        }

        /// <summary>
        /// Sets the mode only; it neither starts acquisition nor triggers a frame.
        /// </summary>
        public void OneShot()
        {
            if(_device.RemoteNodeList["AcquisitionMode"].EnumNodeList.GetNodePresent("SingleFrame"))
                _device.RemoteNodeList["AcquisitionMode"].Value = "SingleFrame";
        }

        /// <summary>
        /// Acts only if the camera lists Continuous; otherwise nothing happens, and acquisition is
        /// not started either.
        /// </summary>
        public void ContinuousShot()
        {
            if (_device.RemoteNodeList["AcquisitionMode"].EnumNodeList.GetNodePresent("Continuous"))
            {
                if((string)_device.RemoteNodeList["AcquisitionMode"].Value != "Continuous")
                    _device.RemoteNodeList["AcquisitionMode"].Value = "Continuous";
            
                if(!_dataStream.IsGrabbing)
                {
                    // The stream is started before the camera's AcquisitionStart, so buffers are
                    // ready for the first frame.
                    _dataStream.StartAcquisition();
                    _device.RemoteNodeList["AcquisitionStart"].Execute();
                    
                    // Stop discards the buffers out of the queue, so each unqueued one is queued
                    // again here to restore the pool of four.
                    foreach (KeyValuePair<string, BGAPI2.Buffer> pair in _bufferList)
                    {
                        if (!pair.Value.IsQueued)
                            pair.Value.QueueBuffer();
                    }
                }
            }
        }

        /// <summary>
        /// Acts only while the stream is open and grabbing. AcquisitionAbort runs when present,
        /// then AcquisitionStop, stopping the stream and discarding queued buffers; failures in
        /// that group are ignored. _processing is cleared so the first event frame after a restart
        /// is not skipped.
        /// </summary>
        public void Stop()
        {
            if (_device == null)
                return;
            if (_dataStream.IsOpen && _dataStream.IsGrabbing)
            {
                if (_device.RemoteNodeList.GetNodePresent("AcquisitionAbort"))
                    _device.RemoteNodeList["AcquisitionAbort"].Execute();

                try
                {
                    _device.RemoteNodeList["AcquisitionStop"].Execute();
                    _dataStream.StopAcquisition();
                    _bufferList.DiscardAllBuffers();
                }
                catch
                {
                    //ignored
                }

                lock (_lock)
                {
                    _processing = false;
                }
            }
        }

        /// <summary>
        /// Switches from free-running event delivery to polling with a software trigger, the setup
        /// in which GetMatImage and GetImage execute TriggerSoftware themselves. Cameras name the
        /// trigger source entry differently, so SoftwareTrigger is tried before Software; if
        /// neither is listed, the source stays as it was.
        /// </summary>
        public void UnregisterNewBufferEvent()
        {
            _dataStream.NewBufferEvent -= mDataStream_NewBufferEvent;
            _dataStream.UnregisterNewBufferEvent();
            _dataStream.RegisterNewBufferEvent(EventMode.POLLING);
            _device.RemoteNodeList["TriggerMode"].Value = "On";

            
            // Query possible enum entries of the node
            var enumNodeList = _device.RemoteNodeList["TriggerSource"].EnumNodeList;
            if (enumNodeList.GetNodePresent("SoftwareTrigger"))
                _device.RemoteNodeList["TriggerSource"].Value = "SoftwareTrigger";
            else if (enumNodeList.GetNodePresent("Software"))
                _device.RemoteNodeList["TriggerSource"].Value = "Software";
        }

        /// <summary>
        /// Reverses UnregisterNewBufferEvent, returning to free-run and event delivery. Calling it
        /// while already registered subscribes the handler a second time.
        /// </summary>
        public void RegisterNewBufferEvent()
        {
            _device.RemoteNodeList["TriggerMode"].Value = "Off";
            _dataStream.NewBufferEvent += mDataStream_NewBufferEvent;
            _dataStream.RegisterNewBufferEvent(EventMode.EVENT_HANDLER);
        }

        /// <summary>
        /// Same polling, trigger and retry flow as GetMatImage, but returns the raw bytes without
        /// pixel-format decoding. The copy into a managed array is needed because the buffer is
        /// requeued in finally. SizeFilled bytes are copied from MemPtr; a 640x480 Mono8 frame with
        /// no extra data gives 307200 bytes.
        /// </summary>
        public GeneralModuleCore.Dtos.Image GetImage(int retries = 3)
        {
            BGAPI2.Buffer bufferFilled = null;
            try
            {
                if (!_dataStream.IsGrabbing)
                    ContinuousShot();

                if ((string) _device.RemoteNodeList["TriggerMode"].Value == "On")
                    _device.RemoteNodeList["TriggerSoftware"].Execute();

                bufferFilled = _dataStream.GetFilledBuffer(1000);
                
                if (bufferFilled == null)
                    return retries > 0 ? GetImage(retries - 1): null;
                if (!bufferFilled.IsIncomplete)
                {
                    // create a byte array of the entire image
                    var arrByte = new byte[bufferFilled.SizeFilled];

                    // add the image data to the byte array
                    Marshal.Copy(bufferFilled.MemPtr, arrByte, 0, (int) bufferFilled.SizeFilled);
                    
                    return new GeneralModuleCore.Dtos.Image(arrByte, (int)bufferFilled.Width, (int)bufferFilled.Height);
                }

                return retries > 0 ? GetImage(retries - 1) : null;
            }
            catch (Exception e)
            {
                Logger.Error(e);
                return retries > 0 ? GetImage(retries - 1) : null;
            }
            finally
            {
                bufferFilled?.QueueBuffer();
            }
        }

        #region Lens control

        // The camera's lens features are GenICam nodes named as the members say, e.g. "FocalPower",
        // "LensCurrent", "OeAutofocusEnabled". Missing nodes read as null (or 0, like
        // GetCameraParameter) and are skipped on write.

        private bool IsNodePresent(string name) => _device.RemoteNodeList.GetNodePresent(name);

        /// <summary>
        /// Value, Min and Max are cast to double, so these helpers suit numeric nodes; absent nodes
        /// give null.
        /// </summary>
        private double? GetNodeValue(string name) => IsNodePresent(name) ? (double)_device.RemoteNodeList[name].Value : null;

        private double? GetNodeMin(string name) => IsNodePresent(name) ? (double)_device.RemoteNodeList[name].Min : null;

        private double? GetNodeMax(string name) => IsNodePresent(name) ? (double)_device.RemoteNodeList[name].Max : null;

        /// <summary>
        /// Casts Value to string; used for enumeration and string nodes.
        /// </summary>
        private string GetNodeString(string name) => IsNodePresent(name) ? (string)_device.RemoteNodeList[name].Value : null;

        /// <summary>
        /// With dynamic, the setter receives the argument's runtime type, so callers pick long or
        /// double by their casts.
        /// </summary>
        private void SetNodeValue(string name, dynamic value)
        {
            if (IsNodePresent(name))
                _device.RemoteNodeList[name].Value = value;
        }

        /// <summary>
        /// An enumeration entry is written only if the node offers it, as for the auto settings above.
        /// </summary>
        private void SetNodeEntry(string name, string entry)
        {
            if (IsNodePresent(name) && _device.RemoteNodeList[name].EnumNodeList.GetNodePresent(entry))
                _device.RemoteNodeList[name].Value = entry;
        }

        /// <summary>
        /// Enum.TryParse on the node's string: an absent node, or an entry with no matching member
        /// name, gives default(T), the member with value 0.
        /// </summary>
        private T GetNodeEntry<T>(string name) where T : struct => Enum.TryParse(GetNodeString(name), out T value) ? value : default;

        /// <summary>
        /// Commands run only when the node exists.
        /// </summary>
        private void ExecuteNode(string name)
        {
            if (IsNodePresent(name))
                _device.RemoteNodeList[name].Execute();
        }

        public string GetLensConnection() => GetNodeString("LensConnection");
        public void SetLensConnection(string connection) => SetNodeEntry("LensConnection", connection);
        public string GetLensStatus() => GetNodeString("LensStatus");
        public void SetFocalPower(double focalPower) => SetNodeValue("FocalPower", focalPower);
        public double? GetFocalPower() => GetNodeValue("FocalPower");
        public double? GetFocalPowerMin() => GetNodeMin("FocalPower");
        public double? GetFocalPowerMax() => GetNodeMax("FocalPower");
        public bool IsFocalPowerPresent() => IsNodePresent("FocalPower");
        public bool IsAutoFocusPresent() => IsNodePresent("FocusAuto");
        /// <summary>
        /// Enum member names are written as entry names, e.g. ECameraSettingOption.Continuous
        /// writes "Continuous"; entries the node does not list are skipped.
        /// </summary>
        public void SetFocusAuto(ECameraSettingOption option) => SetNodeEntry("FocusAuto", option.ToString());
        /// <summary>
        /// The presence check turns an absent node into null instead of GetNodeEntry's default.
        /// </summary>
        public ECameraSettingOption? GetFocusAuto() => IsNodePresent("FocusAuto") ? GetNodeEntry<ECameraSettingOption>("FocusAuto") : null;
        public void ExecuteAutoFocusReset() => ExecuteNode("AutoFocusReset");
        public void SetAutoFocusROISelector(EAutoFocusROISelector value) => SetNodeEntry("AutoFocusROISelector", value.ToString());
        public string GetAutoFocusROISelector() => GetNodeString("AutoFocusROISelector");
        /// <summary>
        /// These ROI offsets go through SetCameraParameter as ints, while SetAoiOffsetX below
        /// truncates a float to long.
        /// </summary>
        public void SetAutoFocusROIOffsetX(int offsetX) => SetCameraParameter("AutoFocusROIOffsetX", offsetX);
        public void SetAutoFocusROIOffsetY(int offsetY) => SetCameraParameter("AutoFocusROIOffsetY", offsetY);
        /// <summary>
        /// The double is truncated toward zero before writing: 12.9 becomes 12 and -3.7 becomes -3;
        /// the limit setters below do the same.
        /// </summary>
        public void SetFocusStepper(double value) => SetNodeValue("FocusStepper", (long)value);
        public double? GetFocusStepper() => GetNodeValue("FocusStepper");
        public double? GetFocusStepperMin() => GetNodeMin("FocusStepper");
        public double? GetFocusStepperMax() => GetNodeMax("FocusStepper");
        public void SetFocusStepperLowerLimit(double value) => SetNodeValue("FocusStepperLowerLimit", (long)value);
        public double? GetFocusStepperLowerLimit() => GetNodeValue("FocusStepperLowerLimit");
        public double? GetFocusStepperLowerLimitMin() => GetNodeMin("FocusStepperLowerLimit");
        public double? GetFocusStepperLowerLimitMax() => GetNodeMax("FocusStepperLowerLimit");
        public void SetFocusStepperUpperLimit(double value) => SetNodeValue("FocusStepperUpperLimit", (long)value);
        public double? GetFocusStepperUpperLimit() => GetNodeValue("FocusStepperUpperLimit");
        public double? GetFocusStepperUpperLimitMin() => GetNodeMin("FocusStepperUpperLimit");
        public double? GetFocusStepperUpperLimitMax() => GetNodeMax("FocusStepperUpperLimit");
        /// <summary>
        /// The string is written as given, without the entry check that SetNodeEntry makes.
        /// </summary>
        public void SetFocusInitialize(string value) => SetNodeValue("FocusInitialize", value);
        public string GetFocusInitialize() => GetNodeString("FocusInitialize");
        public void ExecuteOeAutofocus() => ExecuteNode("OeAutofocus");
        /// <summary>
        /// The float is widened to double; SetLensPower and the start and stop setters below do the
        /// same.
        /// </summary>
        public void SetLensCurrent(float value) => SetNodeValue("LensCurrent", (double)value);
        public void SetLensPower(float value) => SetNodeValue("LensPower", (double)value);
        /// <summary>
        /// The float is truncated to long, e.g. 15.7 becomes 15.
        /// </summary>
        public void SetAoiOffsetX(float value) => SetNodeValue("AOIOffsetX", (long)value);
        public void SetAoiOffsetY(float value) => SetNodeValue("AOIOffsetY", (long)value);
        public void SetStartPower(float value) => SetNodeValue("StartPower", (double)value);
        public void SetStopPower(float value) => SetNodeValue("StopPower", (double)value);
        public void SetStartCurrent(float value) => SetNodeValue("StartCurrent", (double)value);
        public void SetStopCurrent(float value) => SetNodeValue("StopCurrent", (double)value);
        /// <summary>
        /// Truncated to long: 5.8 frames becomes 5.
        /// </summary>
        public void SetAutofocusFrameCount(float value) => SetNodeValue("AutofocusFrameCount", (long)value);
        /// <summary>
        /// An absent node gives 0 for both limits, so a range of 0 to 0 shows that the feature is
        /// missing; the limit getters below behave the same.
        /// </summary>
        public float GetMaxPositiveCurrentMin() => (float)(GetNodeMin("MaxPositiveCurrent") ?? 0);
        public float GetMaxPositiveCurrentMax() => (float)(GetNodeMax("MaxPositiveCurrent") ?? 0);
        public float GetMaxNegativeCurrentMin() => (float)(GetNodeMin("MaxNegativeCurrent") ?? 0);
        public float GetMaxNegativeCurrentMax() => (float)(GetNodeMax("MaxNegativeCurrent") ?? 0);
        public float GetLensPowerMin() => (float)(GetNodeMin("LensPower") ?? 0);
        public float GetLensPowerMax() => (float)(GetNodeMax("LensPower") ?? 0);
        public float GetAOIOffsetXMin() => (float)(GetNodeMin("AOIOffsetX") ?? 0);
        public float GetAOIOffsetXMax() => (float)(GetNodeMax("AOIOffsetX") ?? 0);
        public float GetAOIOffsetYMin() => (float)(GetNodeMin("AOIOffsetY") ?? 0);
        public float GetAOIOffsetYMax() => (float)(GetNodeMax("AOIOffsetY") ?? 0);
        public float GetAutofocusFrameCountMin() => (float)(GetNodeMin("AutofocusFrameCount") ?? 0);
        public float GetAutofocusFrameCountMax() => (float)(GetNodeMax("AutofocusFrameCount") ?? 0);
        public float GetStartCurrentMin() => (float)(GetNodeMin("StartCurrent") ?? 0);
        public float GetStartCurrentMax() => (float)(GetNodeMax("StartCurrent") ?? 0);
        public float GetStopCurrentMin() => (float)(GetNodeMin("StopCurrent") ?? 0);
        public float GetStopCurrentMax() => (float)(GetNodeMax("StopCurrent") ?? 0);
        public float GetStopPowerMin() => (float)(GetNodeMin("StopPower") ?? 0);
        public float GetStopPowerMax() => (float)(GetNodeMax("StopPower") ?? 0);
        public float GetStartPowerMin() => (float)(GetNodeMin("StartPower") ?? 0);
        public float GetStartPowerMax() => (float)(GetNodeMax("StartPower") ?? 0);
        /// <summary>
        /// The entry name comes from the enum member name, as in SetFocusAuto.
        /// </summary>
        public void SetAoiSizeOption(EAutofocusAoiSizeOptions value) => SetNodeEntry("AutofocusAOISize", value.ToString());
        public void SetConfigDataOption(EConfigDataOptions value) => SetNodeEntry("ConfigData", value.ToString());
        public bool IsOeLensControlPresent() => IsNodePresent("OeLensControlEnabled");
        public bool IsOeAutofocusPresent() => IsNodePresent("OeAutofocusEnabled");
        public void SetLensModeOption(ELensModeOptions value) => SetNodeEntry("LensMode", value.ToString());
        public void SetOeLensControlEnabled(bool value) => SetNodeValue("OeLensControlEnabled", value);
        public void SetOeAutofocusEnabled(bool value) => SetNodeValue("OeAutofocusEnabled", value);
        /// <summary>
        /// &amp;&amp; short-circuits, so the value is read only when the node exists; an absent
        /// node reads as false.
        /// </summary>
        public bool GetOeLensControlEnabled() => IsNodePresent("OeLensControlEnabled") && (bool)_device.RemoteNodeList["OeLensControlEnabled"].Value;
        public bool GetOeAutofocusEnabled() => IsNodePresent("OeAutofocusEnabled") && (bool)_device.RemoteNodeList["OeAutofocusEnabled"].Value;
        /// <summary>
        /// Gives the default enum member when the node is absent or its entry does not parse.
        /// </summary>
        public EAutofocusAoiSizeOptions GetAutofocusAOISize() => GetNodeEntry<EAutofocusAoiSizeOptions>("AutofocusAOISize");
        public EConfigDataOptions GetSelectedConfigData() => GetNodeEntry<EConfigDataOptions>("ConfigData");
        public ELensModeOptions GetSelectedLensMode() => GetNodeEntry<ELensModeOptions>("LensMode");
        public string GetLensSerialNumber() => GetNodeString("LensSerialNumber");
        /// <summary>
        /// Goes through GetCameraParameter, so an absent node reads as 0, the same as a real
        /// reading of 0.
        /// </summary>
        public float GetLensTemperature() => (float)GetCameraParameter("LensTemperature");
        public string GetOeAutofocusStatus() => GetNodeString("OeAutofocusStatus");
        /// <summary>
        /// The double from GetCameraParameter is truncated to int, e.g. 7.9 becomes 7.
        /// </summary>
        public int GetAutofocusFrameCount() => (int)GetCameraParameter("AutofocusFrameCount");
        public float GetMaxPositiveCurrent() => (float)GetCameraParameter("MaxPositiveCurrent");
        public float GetMaxNegativeCurrent() => (float)GetCameraParameter("MaxNegativeCurrent");
        public float GetLensCurrent() => (float)GetCameraParameter("LensCurrent");
        public float GetLensPower() => (float)GetCameraParameter("LensPower");
        public float GetResultingCurrent() => (float)GetCameraParameter("ResultingCurrent");
        public float GetResultingPower() => (float)GetCameraParameter("ResultingPower");
        public float GetAOIOffsetX() => (float)GetCameraParameter("AOIOffsetX");
        public float GetAOIOffsetY() => (float)GetCameraParameter("AOIOffsetY");
        public float GetStartCurrent() => (float)GetCameraParameter("StartCurrent");
        public float GetStartPower() => (float)GetCameraParameter("StartPower");
        public float GetStopCurrent() => (float)GetCameraParameter("StopCurrent");
        public float GetStopPower() => (float)GetCameraParameter("StopPower");

        #endregion Lens control
    }
}
