/*
 * Wraps an OpenCV VideoCapture to deliver camera frames to subscribers. Connect opens the device
 * through DirectShow, requests 1920x1080 at 30 fps and starts a background polling loop. Start and
 * Stop only toggle a flag that the loop checks, so frames reach handlers only after Start. Each
 * poll reads one frame under a lock and hands it to the handlers on a separate task. Disconnect
 * cancels the loop and disposes the capture under the same lock, while GetImage reads one frame
 * directly.
 */
using System.Reflection;
using Microsoft.Extensions.Logging;
using OpenCvSharp;
using LorsaLix.Services;

namespace BasicCameraModuleSdk.Device
{
    public class BasicCameraDeviceDriver : IBasicCameraDeviceDriver
    {
        private static readonly ILogger Logger = JalvinixLoggingFactory.CreateLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Kept so Reconnect can reopen the same device.
        /// </summary>
        private int _cameraId;
        private VideoCapture? _videoCapture;
        private bool _running;
        /// <summary>
        /// Every added handler receives the same Mat, which is disposed once they return, so a
        /// handler must copy it to keep it.
        /// </summary>
        private Action<Mat>? _onImageGrab;
        /// <summary>
        /// Allows only one frame in flight: while handlers still run, later polls skip reading, so
        /// slow handlers drop frames instead of queuing them.
        /// </summary>
        private bool _processing;
        private CancellationTokenSource? _pollingCts;
        /// <summary>
        /// Serializes frame reads in the polling loop with disposal in Disconnect.
        /// </summary>
        private readonly object _captureLock = new object();

        public BasicCameraDeviceDriver()
        {
            _cameraId = 0;
        }
        
        public bool Connect(int cameraId)
        {
            _cameraId = cameraId;
            _videoCapture = new VideoCapture(cameraId, VideoCaptureAPIs.DSHOW);
            // Disconnect disposes and nulls the failed capture, so IsConnected then reports false.
            if (!_videoCapture.IsOpened())
            {
                Disconnect();
                return false;
            }
            _videoCapture.Set(VideoCaptureProperties.FrameWidth, 1920);
            _videoCapture.Set(VideoCaptureProperties.FrameHeight, 1080);
            _videoCapture.Set(VideoCaptureProperties.Fps, 30);
            // The loop starts here but delivers nothing until Start sets the running flag.
            OnImageGrabbed();
            return true;
        }
        
        public void Start()
        {
            _running = true;
        }

        public void Stop()
        {
            _running = false;
        }

        public void AddOnImageGrabbed(Action<Mat> imageGrabbed)
        {
            _onImageGrab += imageGrabbed;
        }

        public void SetResolution(int cameraResolutionWidth, int cameraResolutionHeight)
        {
            // Start afterwards resumes delivery even if the loop was stopped before this call.
            Stop();
            _videoCapture!.Set(VideoCaptureProperties.FrameWidth, cameraResolutionWidth);
            _videoCapture.Set(VideoCaptureProperties.FrameHeight, cameraResolutionHeight);
            Start();
        }

        public int GetWidthMin()
        {
            return 19;
        }

        public int GetHeightMin()
        {
            return 10;
        }

        public int GetHeightMax()
        {
            return 1080;
        }

        public int GetWidthMax()
        {
            return 1920;
        }

        private void OnImageGrabbed()
        {
            // At 30 fps this gives 1000 / 30 = 33.33, rounded to 33 ms between polls; a reported
            // rate of 0 falls back to 33.
            int sleepTime = _videoCapture!.Fps != 0 ? (int)Math.Round(1000 / _videoCapture.Fps) : 33;

            // Cancelling the previous source keeps a repeated Connect or Reconnect from leaving
            // two loops polling.
            _pollingCts?.Cancel();
            _pollingCts = new CancellationTokenSource();
            CancellationToken token = _pollingCts.Token;

            Task.Run(() =>
            {
                // This loop ends when Disconnect is called or when a new loop is started.
                while (!token.IsCancellationRequested)
                {
                    if (_running && !_processing)
                    {
                        _processing = true;
                        
                        try
                        {
                            lock (_captureLock)
                            if (_videoCapture != null)
                            {
                                Mat image = new Mat();
                                _videoCapture.Read(image);
                                
                                // Handlers run off the loop thread so the loop keeps its timing;
                                // the busy flag blocks new reads until this task finishes.
                                Task.Run(() =>
                                {
                                    try
                                    {
                                        _onImageGrab!(image);
                                    }
                                    catch
                                    {
                                        // ignored
                                    }
                                    finally
                                    {
                                        // Clearing in finally lets polling resume even when a
                                        // handler throws.
                                        _processing = false;
                                        image.Dispose();
                                    }
                                });
                            }
                        }
                        catch (Exception e)
                        {
                            // Cleared here so a failed read does not block polling for good.
                            _processing = false;
                            Logger.LogError(e, "Exception in {Component}. Message: {Message}", GetType().Name, e.Message);
                        }
                    }
                    
                    Thread.Sleep(sleepTime);
                }
            });
        }
        
        public void Disconnect()
        {
            Stop();
            
            _pollingCts?.Cancel();
            // The lock waits for any read in progress before the capture is disposed.
            lock (_captureLock)
            {
                _videoCapture?.Dispose();
                _videoCapture = null;
            }
        }

        public bool IsConnected()
        {
            return _videoCapture != null;
        }

        public bool Reconnect()
        {
            _videoCapture = new VideoCapture(_cameraId);
            if (!_videoCapture.IsOpened())
            {
                Disconnect();
                return false;
            }
            OnImageGrabbed();
            return true;
        }

        public Mat? GetImage()
        {
            Mat image = new Mat();
            
            try
            {
                if (_videoCapture != null)
                {
                    // Only non-empty frames are returned; the caller owns the Mat and must dispose
                    // it.
                    if (_videoCapture.Read(image) && !image.Empty())
                        return image;
                }
            }
            catch (Exception e)
            {
                Logger.LogError(e, "Exception in {Component}. Message: {Message}", GetType().Name, e.Message);
            }
            
            image.Dispose();
            return null;
        }
    }
}
