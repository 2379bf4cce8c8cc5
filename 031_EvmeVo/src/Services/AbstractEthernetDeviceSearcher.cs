/*
 * Finds devices on the local network by broadcasting one search datagram from each local IPv4
 * address and collecting the replies. SearchDevices moves the blocking search onto a thread-pool
 * task. GetEthernetDeviceDetails opens one UdpClient per address, in parallel, and hands every
 * reply to the subclass's RecieveMessage. All replies go into one list that the receivers share
 * under a lock. An exception that escapes the per-socket loop makes the whole search return an
 * empty list.
 */
namespace EvmeVo.Services
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Threading.Tasks;

    using EvmeVo.Dtos;

    public abstract class AbstractEthernetDeviceSearcher
    {
        private int _sourcePort;
        private int _destinationPort;
        /// <summary>
        /// Assigned to Socket.ReceiveTimeout, so it is in milliseconds; with 0 or -1 a Receive with
        /// no incoming reply waits indefinitely.
        /// </summary>
        private int _clientReceiveTimeout;
        private byte[] _searchMessage;

        protected AbstractEthernetDeviceSearcher(
            int sourcePort,
            int destinationPort,
            int clientReceiveTimeout,
            byte[] searchMessage)
        {
            _sourcePort = sourcePort;
            _destinationPort = destinationPort;
            _clientReceiveTimeout = clientReceiveTimeout;
            _searchMessage = searchMessage;
        }

        public async Task<List<EthernetDeviceDetailDto>> SearchDevices()
        {
            return await Task.Run(() =>
            {
                return GetEthernetDeviceDetails();
            });
        }

        private List<EthernetDeviceDetailDto> GetEthernetDeviceDetails()
        {
            try
            {
                var deviceList = new List<EthernetDeviceDetailDto>();

                // Parallel.ForEach returns only after every address's loop has ended; each
                // iteration owns its socket, so deviceList is the only shared state.
                Parallel.ForEach(GetLocalIpAddresses(), (ipAddress) =>
                {
                    // Each socket binds to the same fixed source port on its own address; a bind
                    // failure becomes an AggregateException caught at the outer catch, so the
                    // whole result is empty.
                    IPEndPoint from = new IPEndPoint(IPAddress.Parse(ipAddress), _sourcePort);
                    IPEndPoint to = new IPEndPoint(IPAddress.Broadcast, _destinationPort);
                    UdpClient udpClient = new UdpClient(from)
                    {
                        Client = { ReceiveTimeout = _clientReceiveTimeout },
                    };

                    udpClient.Send(_searchMessage, _searchMessage.Length, to);

                    while (true)
                    {
                        try
                        {
                            // Placeholder only; Receive overwrites it with the sender's endpoint.
                            IPEndPoint ip = new IPEndPoint(0, 0);
                            byte[] receiveBuffer = udpClient.Receive(ref ip);
                            // List<T> is not thread-safe, and RecieveMessage may add to it from
                            // several receiver threads at once.
                            lock (deviceList)
                            {
                                RecieveMessage(receiveBuffer, ip, deviceList);
                            }
                        }
                        catch (Exception)
                        {
                            // Any failure ends this address's loop, whether it is a receive
                            // timeout or an exception thrown by RecieveMessage; the other
                            // addresses keep receiving.
                            udpClient.Dispose();
                            break;
                        }
                    }
                });

                return deviceList;

            }
            catch (Exception)
            {
                return new List<EthernetDeviceDetailDto>();
            }

        }

        private IEnumerable<string> GetLocalIpAddresses()
        {
            IPHostEntry host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (var ip in host.AddressList)
            {
                // Only IPv4 addresses are kept, because the search is sent to the IPv4 broadcast
                // address 255.255.255.255.
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    yield return ip.ToString();
                }
            }
        }

        /// <summary>
        /// Called once per received datagram, with the sender's endpoint, while the list lock is
        /// held; a slow implementation therefore holds up every other receiver.
        /// </summary>
        protected abstract void RecieveMessage(byte[] receiveBuffer, IPEndPoint from, List<EthernetDeviceDetailDto> deviceList);
    }
}
