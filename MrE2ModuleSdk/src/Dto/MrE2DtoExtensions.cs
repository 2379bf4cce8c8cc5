using GeneralModuleCore.Dtos;

namespace MrE2ModuleSdk.Dto
{
    public static class MrE2DtoExtensions
    {
        /// <summary>
        /// "X" or "Y".
        /// </summary>
        public static string GetName(this EAxis axis) => axis == EAxis.X ? "X" : "Y";

        /// <summary>
        /// The input unit a control mode drives: current drive takes a current, the angle loop an
        /// angle, the others an optical feedback value.
        /// </summary>
        public static EUnitType GetInputSignalOption(this EMrE2ControlModeSystems controlMode)
        {
            switch (controlMode)
            {
                case EMrE2ControlModeSystems.Torque:
                    return EUnitType.Current;
                case EMrE2ControlModeSystems.Position:
                    return EUnitType.Angle;
                default:
                    return EUnitType.OpticalFeedback;
            }
        }

        public static bool IsNaN(this float value) => float.IsNaN(value);
    }
}
