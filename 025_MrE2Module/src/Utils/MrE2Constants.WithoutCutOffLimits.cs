/*
 * Holds shared values for the MrE2 module: read intervals, EEPROM sizes, a serial-number prefix,
 * vector bounds, view-model name keys for the X and Y channels, and minimum and maximum limits for
 * parameters. MrE2EepromStructure slices the mirror image with the EepromMirror sizes, and the
 * manager's 1024-byte minimum matches MaxMirrorEepromIndex, so these values must stay consistent
 * with those classes.
 */
using System;

namespace MrE2Module.Utils
{
    public static class MrE2Constants
    {
        public const Int32 TemperatureReadInterval = 2000;
        public const Int32 ActualStatusReadInterval = 1000;
        /// <summary>
        /// The board EEPROM index limit of 128 is separate from the 1024-byte mirror image; at
        /// EepromRowLength 8 that range divides into 16 rows.
        /// </summary>
        public const Int32 MaxBoardEepromIndex = 128;
        public const Int32 EepromRowLength = 8;
        public const Int32 ResonantAmplitudeReadInterval = 1000;

        public const String ResonantMirrorSnPrefix = "BN";
        public const Int32 PlotRenderTime = 100;

        /// <summary>
        /// Unlike the const members, these are static fields: they can change at run time, and
        /// callers read them at run time rather than having them copied in at compile time.
        /// </summary>
        public static Double MinVectorValue = -0.5;
        public static Double MaxVectorValue = 0.5;

        public static class EepromMirror
        {
            /// <summary>
            /// The five header bytes are the version CRC, two version bytes and two data CRC bytes,
            /// as MrE2EepromStructure reads them; the data block starts right after them.
            /// </summary>
            public const Int32 EepromStructureHeaderLength = 5;
            public const Int32 EepromStructureCustomerReservedLength = 10;
            /// <summary>
            /// The reserved block is copied from MaxMirrorEepromIndex minus its length, 1024 - 10 =
            /// 1014, so it ends exactly at the last byte of a 1024-byte image.
            /// </summary>
            public const Int32 MaxMirrorEepromIndex = 1024;
            public static Int32 ReparseEepromInterval = 2000;
        }

        /// <summary>
        /// Each nested name class pairs a ChannelX and a ChannelY string that differ only by a
        /// trailing X or Y, giving one key per channel.
        /// </summary>
        public static class ControlModeSpecificViewModelName
        {
            public class ControlModeResonantAmplitudeViewModelName
            {
                public const String ChannelX = "ControlModeResonantAmplitudeViewModelX";
                public const String ChannelY = "ControlModeResonantAmplitudeViewModelY";
            }

            public static class ControlModeAnglePidViewModelName
            {
                public const String ChannelX = "ControlModeAnglePidViewModelX";
                public const String ChannelY = "ControlModeAnglePidViewModelY";
            }

            public static class ControlModeOfPidViewModelName
            {
                public const String ChannelX = "ControlModeOfPidViewModelX";
                public const String ChannelY = "ControlModeOfPidViewModelY";
            }
        }

        public static class InputConditioningSpecificViewModelName
        {
            public static class InputConditioningOffsetAndScaleViewModelName
            {
                public const String ChannelX = "InputConditioningOffsetAndScaleViewModelX";
                public const String ChannelY = "InputConditioningOffsetAndScaleViewModelY";
            }
        }

        public static class InputSignalSpecificViewModelName
        {
            public static class InputSignalArbitraryVectorViewModelName
            {
                public const String ChannelX = "InputSignalArbitraryVectorViewModelX";
                public const String ChannelY = "InputSignalArbitraryVectorViewModelY";
            }

            public static class InputSignalSignalGeneratorViewModelName
            {
                public const String ChannelX = "InputSignalSignalGeneratorViewModelX";
                public const String ChannelY = "InputSignalSignalGeneratorViewModelY";
            }

            public static class InputSignalUsbUartViewModelName
            {
                public const String ChannelX = "InputSignalUsbUartViewModelX";
                public const String ChannelY = "InputSignalUsbUartViewModelY";
            }
        }

        /// <summary>
        /// Limits come mostly as Min and Max pairs; the temperature limits use different upper
        /// bounds for the electronics, 100, and for the device, 85.
        /// </summary>
        public static class Limits
        {
            public const Double CurrentMin = -0.3;
            public const Double CurrentMax = 0.3;
            public const Double AngleMin = -1;
            public const Double AngleMax = 1;
            public const Double OpticalFeedbackMin = -1;
            public const Double OpticalFeedbackMax = 1;
            public const Double AmplitudeMin = 0;
            public const Double FrequencyMin = 0;
            public const Double FrequencyMax = 1000;
            public const Double PhaseDelayMin = 0;
            public const Double PhaseDelayMax = 360;
            public const Double ScaleMin = -10;
            public const Double ScaleMax = 10;
            public const Double OffsetMin = -1;
            public const Double OffsetMax = 1;
            public const Double CurrentLimitMin = 0;
            public const Double CurrentLimitMax = 0.7;
            public const Double TemperatureLimitElectronicMin = 0;
            public const Double TemperatureLimitElectronicMax = 100;
            public const Double TemperatureLimitDeviceMin = 0;
            public const Double TemperatureLimitDeviceMax = 85;
            public const Double PidGainMin = 0;
            /// <summary>
            /// Positive infinity leaves PID gains without a finite upper bound, so any finite value
            /// compares as within range.
            /// </summary>
            public const Double PidGainMax = Double.PositiveInfinity;
            public const Double SampleFrequencyMin = 0;
            public const Double SampleFrequencyMax = 10000;
            public const Double AverageLimitPeriodMin = 0;
            public const Double AverageLimitPeriodMax = 10;
            public const Double AverageLimitSumMin = 0;
            public const Double AverageLimitSumMax = 0.7;
            public const Double CooldownPeriodMin = 0;
            public const Double CooldownPeriodMax = 600;
            public const Double DesiredMechanicalAmplitudeMin = 0;
            public const Double DesiredMechanicalAmplitudeMax = 12.5;
        }

        /// <summary>
        /// Follows the same X and Y naming pattern as the other view-model name classes.
        /// </summary>
        public static class OutputSignalSpecificViewModelName
        {
            public static class OutputSignalLinearOutputStageViewModelName
            {
                public const String ChannelX = "OutputSignalLinearOutputStageViewModelX";
                public const String ChannelY = "OutputSignalLinearOutputStageViewModelY";
            }
        }
    }
}
