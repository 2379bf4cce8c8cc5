/*
 * Stands in for the Zendalin hardware transporter: connection calls and mode switches always
 * report success, and Disconnect does nothing. Each GetElectronicSerialNumber call builds a new
 * random serial, four capital letters followed by a four-digit number. One Random instance is
 * shared by all instances.
 */
using System;
using LorsaLix.Device;

namespace EvmeVo.Device.Zendalin
{
    /// <summary>
    /// Simulated Zendalin transporter: every call succeeds and the firmware id is a fixed value from
    /// the lookup table, so it maps to a known type.
    /// </summary>
    public class DummyInitializationZendalinTransporter : IInitializationZendalinTransporter
    {
        /// <summary>
        /// Static, so every instance draws from the same sequence.
        /// </summary>
        private static Random _randomGenerator = new Random();

        public bool ChangeModeToPro()
        {
            return true;
        }

        public bool ChangeModeToSimple()
        {
            return true;
        }

        public int GetBoardFirmwareId()
        {
            return 13816100;
        }

        public bool Connect(IDevicePort port)
        {
            return true;
        }

        public void Disconnect()
        {
        }

        public bool IsConnected()
        {
            return true;
        }

        public bool Reconnect()
        {
            return true;
        }

        public string GetElectronicSerialNumber()
        {
            return GetSerialNumber();
        }

        protected string GetSerialNumber()
        {
            // Next's upper bound is exclusive, so the number is 1000 to 9998; for example, prefix
            // QKDA and 4821 give QKDA4821.
            return GetRandomPrefix() + _randomGenerator.Next(1000, 9999);
        }

        protected static string GetRandomPrefix()
        {
            var result = "";
            for (var i = 0; i < 4; i++)
            {
                // Next(0, 25) yields 0 to 24, and adding 65 gives the character codes for A to Y.
                var randomInt = _randomGenerator.Next(0, 25);
                result += ((char)(randomInt + 65));
            }
            return result;
        }
    }
}
