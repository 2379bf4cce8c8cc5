using System;
using System.IO.Ports;
using System.Threading;
using ICC4cPwmSdk.Device.InputStage;
using ICC4cPwmSdk.Dtos;
using ICC4cPwmSdk.Utils;
using LorsaLix.Device;
using LorsaLix.Dtos;

namespace ICC4cPwmSdk.Device
{
    /// <summary>
    /// The signal flow of a lens driver, starting with the input stage that sets the lens.
    /// </summary>
    public interface IEccSignalFlowManager
    {
        InputStageFeatures InputStage { get; }
    }

    /// <summary>
    /// A one-channel lens driver: the board's channel 0 on a serial port that Connect finds.
    /// </summary>
    public class Ecc1cSdkDeviceController : IEccSignalFlowManager
    {
        private readonly Icc4CPwmDeviceController _controller =
            new Icc4CPwmDeviceController(new ElectronicProperties(new ElectronicType(Icc4CPwmModuleSdkConstants.Icc4CDriver), null), false);

        public Ecc1cSdkDeviceController()
        {
            MiscFeatures = new MiscFeatures(_controller, EChannel.Channel0);
            InputStage = new InputStageFeatures(_controller, EChannel.Channel0);
        }

        public MiscFeatures MiscFeatures { get; }

        public InputStageFeatures InputStage { get; }

        /// <summary>
        /// Tries the serial ports until a board answers the pro-mode command; throws a
        /// TimeoutException when none has within timeoutInSeconds.
        /// </summary>
        public void Connect(int timeoutInSeconds)
        {
            var deadline = DateTime.Now.AddSeconds(timeoutInSeconds);
            do
            {
                foreach (var portName in SerialPort.GetPortNames())
                {
                    if (_controller.Connect(new SerialPortName(portName)) && _controller.ChangeModeToPro())
                    {
                        return;
                    }
                    _controller.Disconnect(false);
                }
                Thread.Sleep(500);
            } while (DateTime.Now < deadline);
            throw new TimeoutException($"No lens driver answered on a serial port within {timeoutInSeconds} s.");
        }

        private record SerialPortName(string Name) : IDevicePort
        {
            public int Id => 0;
            public string Vid => null;
            public string Pid => null;
        }
    }

    public class MiscFeatures
    {
        private readonly IIcc4CPwmDeviceController _controller;
        private readonly EChannel _channel;

        public MiscFeatures(IIcc4CPwmDeviceController controller, EChannel channel)
        {
            _controller = controller;
            _channel = channel;
        }

        /// <summary>
        /// The lens or actuator connected to the channel.
        /// </summary>
        public EConnectedDeviceType GetDeviceType()
        {
            return _controller.GetProductType(_channel);
        }
    }
}
