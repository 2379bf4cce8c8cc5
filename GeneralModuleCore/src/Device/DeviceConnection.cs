using System;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using System.Text;

namespace GeneralModuleCore.Device
{
    /// <summary>
    /// The link a driver talks through. A port name "host:port" opens a TCP connection (Ethernet
    /// devices); any other name ("COM3", "/dev/ttyUSB0") opens that serial port at 115200 baud, 8
    /// data bits, no parity, one stop bit. Reads give up after one second.
    /// </summary>
    internal sealed class DeviceConnection
    {
        private const int BaudRate = 115200;
        private const int ReadTimeoutMilliseconds = 1000;

        private readonly SerialPort _serialPort;
        private readonly TcpClient _tcpClient;
        private readonly Stream _stream;

        private DeviceConnection(SerialPort serialPort, TcpClient tcpClient, Stream stream)
        {
            _serialPort = serialPort;
            _tcpClient = tcpClient;
            _stream = stream;
        }

        public static DeviceConnection Open(string portName)
        {
            var separator = portName.LastIndexOf(':');
            if (separator > 0 && int.TryParse(portName.Substring(separator + 1), out var tcpPort))
            {
                var tcpClient = new TcpClient { ReceiveTimeout = ReadTimeoutMilliseconds };
                tcpClient.Connect(portName.Substring(0, separator), tcpPort);
                return new DeviceConnection(null, tcpClient, tcpClient.GetStream());
            }

            var serialPort = new SerialPort(portName, BaudRate, Parity.None, 8, StopBits.One)
            {
                ReadTimeout = ReadTimeoutMilliseconds,
                WriteTimeout = ReadTimeoutMilliseconds
            };
            serialPort.Open();
            return new DeviceConnection(serialPort, null, serialPort.BaseStream);
        }

        public bool IsOpen => _serialPort?.IsOpen ?? _tcpClient.Connected;

        public void Write(byte[] bytes)
        {
            _stream.Write(bytes, 0, bytes.Length);
            _stream.Flush();
        }

        public void DiscardInput()
        {
            if (_serialPort != null)
            {
                _serialPort.DiscardInBuffer();
                return;
            }

            var buffer = new byte[256];
            while (_tcpClient.Available > 0)
            {
                _stream.Read(buffer, 0, Math.Min(buffer.Length, _tcpClient.Available));
            }
        }

        /// <summary>
        /// Fills the first length bytes of buffer; throws TimeoutException when they do not come.
        /// </summary>
        public void Read(byte[] buffer, int length)
        {
            var received = 0;
            try
            {
                while (received < length)
                {
                    var count = _stream.Read(buffer, received, length - received);
                    if (count == 0)
                    {
                        throw new IOException("The connection was closed by the device.");
                    }

                    received += count;
                }
            }
            catch (IOException exception) when (exception.InnerException is SocketException { SocketErrorCode: SocketError.TimedOut })
            {
                throw new TimeoutException("The device did not answer.", exception);
            }
        }

        /// <summary>
        /// Reads ASCII text up to a line feed and returns it without the line end.
        /// </summary>
        public string ReadLine()
        {
            var line = new StringBuilder();
            var buffer = new byte[1];
            while (true)
            {
                Read(buffer, 1);
                if (buffer[0] == '\n')
                {
                    return line.ToString().TrimEnd('\r');
                }

                line.Append((char)buffer[0]);
            }
        }

        public void Close()
        {
            _stream?.Dispose();
            _serialPort?.Dispose();
            _tcpClient?.Dispose();
        }
    }
}
