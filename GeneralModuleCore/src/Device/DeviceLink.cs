using System;

namespace GeneralModuleCore.Device
{
    /// <summary>
    /// The DeviceConnection of a driver with the lock that every use of it takes; failures are
    /// handed to the driver's logger.
    /// </summary>
    internal sealed class DeviceLink
    {
        private readonly object _lock = new object();
        private readonly Action<Exception> _logException;
        private DeviceConnection _connection;
        private string _portName;

        public DeviceLink(Action<Exception> logException)
        {
            _logException = logException;
        }

        public bool Connect(string portName)
        {
            lock (_lock)
            {
                _portName = portName;
                _connection?.Close();
                _connection = null;
                return Use(() => (_connection = DeviceConnection.Open(portName)) != null, false);
            }
        }

        public void Disconnect()
        {
            lock (_lock)
            {
                _connection?.Close();
                _connection = null;
            }
        }

        public bool IsConnected()
        {
            lock (_lock)
            {
                return _connection != null && _connection.IsOpen;
            }
        }

        public bool Reconnect()
        {
            return Connect(_portName);
        }

        /// <summary>
        /// Runs exchange on the open connection under the lock; gives failed if it throws.
        /// </summary>
        public T Exchange<T>(Func<DeviceConnection, T> exchange, T failed)
        {
            lock (_lock)
            {
                return Use(() => exchange(_connection), failed);
            }
        }

        private T Use<T>(Func<T> action, T failed)
        {
            try
            {
                return action();
            }
            catch (Exception exception)
            {
                _logException(exception);
                return failed;
            }
        }
    }
}
