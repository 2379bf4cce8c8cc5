using System;
using System.Text;
using System.Threading;
using LorsaLix.Device;

namespace GeneralModuleCore.Device.Kummenberg
{
    /// <summary>
    /// Kummenberg (also called Zendalin) boards. In either mode they take the text lines "Pro\r\n"
    /// and "Simple\r\n", answered "OK\r\n", which switch between simple mode and the binary pro mode
    /// used by the transporters, and "Dfu\r\n", after which the board restarts into its firmware
    /// loader without answering. The derived class supplies the link; every exchange runs under one
    /// lock, and a failed exchange gives false or null.
    /// </summary>
    public abstract class AbstractKummenbergDeviceDriver : IKummenbergDeviceDriver
    {
        private const string ModeAnswer = "OK\r\n";

        private readonly object _lock = new object();

        protected abstract bool Connect(string portName);

        protected abstract void Disconnect();

        protected abstract bool IsConnected();

        protected abstract bool Reconnect();

        protected abstract void WriteMessage(byte[] message);

        protected abstract void DiscardBuffers();

        protected abstract void ReadMessage(byte[] response, int responseLength);

        protected abstract void WriteStringMessage(string stringMessage);

        public bool ConnectLocked(string portName)
        {
            lock (_lock)
            {
                try
                {
                    return Connect(portName);
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        public void DisconnectLocked()
        {
            lock (_lock)
            {
                Disconnect();
            }
        }

        public bool IsConnectedLocked()
        {
            lock (_lock)
            {
                return IsConnected();
            }
        }

        public bool ReconnectLocked()
        {
            lock (_lock)
            {
                try
                {
                    return Reconnect();
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Writes the message and reads nothing back; the line stays held for customTimeout
        /// milliseconds so that the board can act on it before the next message.
        /// </summary>
        public bool SendMessageNoResponseLocked(byte[] message, int customTimeout = 500)
        {
            lock (_lock)
            {
                try
                {
                    DiscardBuffers();
                    WriteMessage(message);
                    Thread.Sleep(customTimeout);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// The responseLength bytes of the answer, or null when they do not come.
        /// </summary>
        public byte[] SendMessageWithResponseLocked(byte[] message, int responseLength)
        {
            lock (_lock)
            {
                try
                {
                    DiscardBuffers();
                    WriteMessage(message);
                    var response = new byte[responseLength];
                    ReadMessage(response, responseLength);
                    return response;
                }
                catch (Exception)
                {
                    return null;
                }
            }
        }

        public bool ChangeModeToProLocked()
        {
            return SendModeCommand("Pro\r\n");
        }

        public bool ChangeModeToSimpleLocked()
        {
            return SendModeCommand("Simple\r\n");
        }

        public bool GoToDfuModeLocked()
        {
            lock (_lock)
            {
                try
                {
                    DiscardBuffers();
                    WriteStringMessage("Dfu\r\n");
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        private bool SendModeCommand(string command)
        {
            lock (_lock)
            {
                try
                {
                    DiscardBuffers();
                    WriteStringMessage(command);
                    var answer = new byte[ModeAnswer.Length];
                    ReadMessage(answer, answer.Length);
                    return Encoding.ASCII.GetString(answer) == ModeAnswer;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
    }
}
