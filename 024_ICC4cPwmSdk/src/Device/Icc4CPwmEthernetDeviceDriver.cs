/*
 * Carries the board's register traffic over TCP by implementing the base driver's connect,
 * connection-check, read and write hooks. Connect opens a client on port 30322 and keeps its
 * stream. WriteMessage, ReadMessage and DiscardBuffers all use that stream, so Connect must have
 * succeeded first.
 */
using System;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using GeneralModuleCore.Device.Kummenberg;
using log4net;
using LorsaLix.Device;

namespace ICC4cPwmSdk.Device
{
    public class Icc4CPwmEthernetDeviceDriver : AbstractKummenbergDeviceDriver, IIcc4CPwmDeviceDriver
    {
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private TcpClient _client;
        private string _ipAddress;
        private NetworkStream _stream;

        /// <summary>
        /// Limits Connect to one recursive retry. It is reset to 0 once the stream has been
        /// obtained.
        /// </summary>
        private int _reconnectAttempts = 0;
        protected override bool Connect(string ipAddress)
        {
            _ipAddress = ipAddress;
            try
            {
                // Create the ReceiveTimeout for the duration of socket operation.
                _client = new TcpClient()
                {
                    ReceiveTimeout = 2000,
                };

                // Attempt to Connect
                _client.ConnectAsync(ipAddress, 30322).Wait(3000);

                // Attempt to Reconnect once
                if (!_client.Connected && _reconnectAttempts < 1)
                {
                    _reconnectAttempts++;
                    // The retry creates a new TcpClient, which replaces the one in _client.
                    return Connect(ipAddress);
                }

                // Save Stream
                _stream = _client.GetStream();
                _reconnectAttempts = 0;
                return _client.Connected;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                // A refused or faulted connect surfaces as an exception from Wait, and GetStream
                // throws on an unconnected client. Both are logged here and reported as the
                // client's Connected state.
                return _client.Connected;
            }
        }

        protected override void Disconnect()
        {
            _client?.Close();
            _stream?.Close();
        }

        protected override bool IsConnected()
        {
            if (!_client.Connected ) return false;
            // Poll.  TcpClient.Connected will still report true if we are not connected to network
            try
            {
                // Poll with a 1 microsecond timeout reports readable either when data is waiting
                // or when the peer has closed. Readable with nothing available is taken as a
                // dropped connection.
                return !_client.Client.Poll(1, SelectMode.SelectRead) || _client.Client.Available != 0;
            }
            catch (SocketException)
            {
                return false;
            }
        }
        
        protected override bool Reconnect()
        {
            // Reuses the address saved by the last Connect.
            return Connect(_ipAddress);
        }

        protected override void WriteMessage(byte[] message)
        {
            _stream.Write(message, 0, message.Length);
        }

        protected override void DiscardBuffers()
        {
            _stream.Flush();
        }

        /// <summary>
        /// Reads repeatedly until responseLength bytes arrive or the peer closes the stream.
        /// </summary>
        protected override void ReadMessage(byte[] response, int responseLength)
        {
            // Read the TcpServer response bytes, which may arrive in several batches.
            var totalRead = 0;
            while (totalRead < responseLength)
            {
                // Read blocks until some bytes arrive, and with the 2000 ms ReceiveTimeout it
                // throws if none come in time. A return of 0 ends the loop, leaving the rest of
                // response unfilled.
                var read = _stream.Read(response, totalRead, responseLength - totalRead);
                if (read == 0) break;
                totalRead += read;
            }
        }

        protected override void WriteStringMessage(string stringMessage)
        {
            // ASCII encoding turns any non-ASCII character into '?'.
            var bytesToSend = Encoding.ASCII.GetBytes(stringMessage);
            WriteMessage(bytesToSend);
        }
    }
}
