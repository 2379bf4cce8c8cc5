using ICC4cPwmSdk.Dtos;

namespace ICC4cPwmSdk.Device.InputStage
{
    public class InputStageFeatures
    {
        public InputStageFeatures(IIcc4CPwmDeviceController controller, EChannel channel)
        {
            StaticValue = new StaticValueFeatures(controller, channel);
        }

        public StaticValueFeatures StaticValue { get; }
    }

    /// <summary>
    /// The static input of a channel, given as focal power in diopters.
    /// </summary>
    public class StaticValueFeatures
    {
        private readonly IIcc4CPwmDeviceController _controller;
        private readonly EChannel _channel;

        public StaticValueFeatures(IIcc4CPwmDeviceController controller, EChannel channel)
        {
            _controller = controller;
            _channel = channel;
        }

        public void SetDiopter(float diopter)
        {
            _controller.SetInputSignalStaticInputFocalPower(_channel, diopter);
        }

        public float GetDiopter()
        {
            return _controller.GetInputSignalStaticInputFocalPower(_channel);
        }
    }
}
