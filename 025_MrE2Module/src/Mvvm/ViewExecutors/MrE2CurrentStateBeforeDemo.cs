/*
 * Holds a snapshot of device settings taken before the vector pattern demo starts, so they can be
 * written back when it stops. MrE2CurrentStateBeforeDemo pairs one MrE2CurrentStateForAxis for X
 * with one for Y. Each per-axis record keeps the offset and scale, the signal generator
 * parameters, the active input stage, whether the generator was running, the control mode and the
 * generator unit. The constructors only assign values.
 */
using MrE2Module.Mvvm.Models.InputConditioningStage;
using MrE2Module.Mvvm.Models.InputSignalStage;
using MrE2ModuleSdk.Dto;
using GeneralModuleCore.Dtos;

namespace MrE2Module.Mvvm.ViewExecutors
{
    public class MrE2CurrentStateBeforeDemo
    {
        public MrE2CurrentStateBeforeDemo(MrE2CurrentStateForAxis stateForAxisX, MrE2CurrentStateForAxis stateForAxisY)
        {
            StateForAxisX = stateForAxisX;
            StateForAxisY = stateForAxisY;
        }

        public MrE2CurrentStateForAxis StateForAxisX { get; set; }

        public MrE2CurrentStateForAxis StateForAxisY { get; set; }
    }

    public class MrE2CurrentStateForAxis
    {
        public MrE2CurrentStateForAxis(InputConditioningOffsetAndScalingAxisModel offsetAndScaleAxis,
            InputSignalSignalGeneratorAxisModel signalGeneratorAxis,
            EmrE2InputStageSystems activeInputStageSystem,
            bool isInputSignalGeneratorRunning,
            EMrE2ControlModeSystems controlMode,
            EUnitType unitType)
        {
            OffsetAndScaleAxis = offsetAndScaleAxis;
            SignalGeneratorAxis = signalGeneratorAxis;
            ActiveInputStageSystem = activeInputStageSystem;
            InputSignalGeneratorRunning = isInputSignalGeneratorRunning;
            ControlMode = controlMode;
            UnitTypeType = unitType;
        }

        /// <summary>
        /// Holds the signal generator unit, which the demo executor reads with
        /// ReadInputSignalSignalGeneratorUnit and writes back on restore.
        /// </summary>
        public EUnitType UnitTypeType { get; set; }

        public EMrE2ControlModeSystems ControlMode { get; set; }

        public InputConditioningOffsetAndScalingAxisModel OffsetAndScaleAxis { get; set; }

        public InputSignalSignalGeneratorAxisModel SignalGeneratorAxis { get; set; }

        public EmrE2InputStageSystems ActiveInputStageSystem { get; set; }
        /// <summary>
        /// Holds whether the generator was running. It is restored after the generator parameters,
        /// so the old waveform is back in place before running is set.
        /// </summary>
        public bool InputSignalGeneratorRunning { get; set; }
    }
}
