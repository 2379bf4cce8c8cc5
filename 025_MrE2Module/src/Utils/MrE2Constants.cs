/*
 * Holds module-wide settings in one place: read intervals, spec limits for configurable
 * quantities, the string names of the X and Y view model for each control, input and output
 * feature, and the sizes that lay out the EEPROM mirror. Most members are compile-time constants.
 * MinVectorValue, MaxVectorValue and ReparseEepromInterval are plain static fields that any code
 * can reassign at run time.
 */
namespace MrE2Module.Utils
{ 
	public static class MrE2Constants
	{
		#region Public Fields 

		public const int TemperatureReadInterval = 2000;
		public const int ActualStatusReadInterval = 1000;
		/// <summary>
		/// Together with EepromRowLength this divides the board EEPROM into 16 rows of 8 bytes.
		/// </summary>
		public const int MaxBoardEepromIndex = 128;
		public const int EepromRowLength = 8;
		public const int ResonantAmplitudeReadInterval = 1000;

		public const string ResonantMirrorSnPrefix = "BN";

		public const int PlotRenderTime = 100;

		/// <summary>
		/// Not const, so this bound and MaxVectorValue can change while the program runs, and
		/// readers see the current value.
		/// </summary>
		public static double MinVectorValue = -0.5;
		public static double MaxVectorValue = 0.5;

		#endregion Public Fields

		#region SPEC LIMITS 

		/// <summary>
		/// Each pair gives the lowest and highest accepted value for one setting. Amplitude has
		/// only a lower bound here.
		/// </summary>
		public  static class Limits
		{
			#region Current

			public const double CurrentMin = -0.3;
			public const double CurrentMax = 0.3;

			#endregion Current

			#region Angle

			public const double AngleMin = -1;
			public const double AngleMax = 1;

			#endregion Angle

			#region OpticalFeedback 

			public const double OpticalFeedbackMin = -1;
			public const double OpticalFeedbackMax = 1;
			#endregion OpticalFeedback 

			#region Amplitude 

			public const double AmplitudeMin = 0;

			#endregion Amplitude 

			#region Frequency 

			public const double FrequencyMin = 0;
			public const double FrequencyMax = 1000;

			#endregion Frequency 

			#region PhaseDelay 

			public const double PhaseDelayMin = 0;
			public const double PhaseDelayMax = 360;

			#endregion PhaseDelay  

			#region Scale 

			public const double ScaleMin = -10;
			public const double ScaleMax = 10;

			#endregion Scale 

			#region Offset 

			public const double OffsetMin = -1;
			public const double OffsetMax = 1;

			#endregion Offset 

			#region CurrentLimit 

			public const double CurrentLimitMin = 0;
			/// <summary>
			/// CurrentLimitMax and AverageLimitSumMax share the value 0.7.
			/// </summary>
			public const double CurrentLimitMax = 0.7;

			#endregion CurrentLimit 

			#region TemperatureLimit 

			/// <summary>
			/// Separate temperature ranges apply to the electronics and to the device, with the
			/// device capped lower at 85.
			/// </summary>
			public const double TemperatureLimitElectronicMin = 0;
			public const double TemperatureLimitElectronicMax = 100;

			public const double TemperatureLimitDeviceMin = 0;
			public const double TemperatureLimitDeviceMax = 85;

			#endregion TemperatureLimit 

			#region PId 

			public const double PidGainMin = 0;
			/// <summary>
			/// Positive infinity leaves the gain without an upper bound, so any non-negative finite
			/// gain is within range.
			/// </summary>
			public const double PidGainMax = double.PositiveInfinity;

			public const double SampleFrequencyMin = 0;
			public const double SampleFrequencyMax = 10000;

			public const double AverageLimitPeriodMin = 0;
			public const double AverageLimitPeriodMax = 10;

			public const double AverageLimitSumMin = 0;
			public const double AverageLimitSumMax = 0.7;

			public const double CooldownPeriodMin = 0;
			public const double CooldownPeriodMax = 600;

			#endregion PId 

			#region Resonant amplitude control

			public const double DesiredMechanicalAmplitudeMin = 0;
			public const double DesiredMechanicalAmplitudeMax = 12.5;

			public const double CutOffFrequencyMin = 0;
			public const double CutOffFrequencyMax = 5000.0;

			#endregion Resonant amplitude control
		}

		#endregion SPEC LIMITS

		#region Ui control mode names 

		/// <summary>
		/// Each nested class pairs an X-channel and a Y-channel name that differ only in their
		/// final letter.
		/// </summary>
		public static class ControlModeSpecificViewModelName
		{
			#region Angle Pid 

			public static class ControlModeAnglePidViewModelName
			{
				public const string ChannelX = "ControlModeAnglePidViewModelX";
				public const string ChannelY = "ControlModeAnglePidViewModelY";
			}

			#endregion Angle Pid 

			#region OF Pid 

			public static class ControlModeOfPidViewModelName
			{
				public const string ChannelX = "ControlModeOfPidViewModelX";
				public const string ChannelY = "ControlModeOfPidViewModelY";
			}

			#endregion OF Pid 

			#region Resonant amplitude 

			public class ControlModeResonantAmplitudeViewModelName
			{
				public const string ChannelX = "ControlModeResonantAmplitudeViewModelX";
				public const string ChannelY = "ControlModeResonantAmplitudeViewModelY";
			}

			#endregion Resonant amplitude 
		}

		#endregion Ui control mode names 

		#region Input conditioning UI names 

		/// <summary>
		/// Holds the X and Y names of the offset-and-scale view models.
		/// </summary>
		public static class InputConditioningSpecificViewModelName
		{
			#region Offset

			public static class InputConditioningOffsetAndScaleViewModelName
			{
				public const string ChannelX = "InputConditioningOffsetAndScaleViewModelX";
				public const string ChannelY = "InputConditioningOffsetAndScaleViewModelY";
			}

			#endregion Offset
		}

		#endregion Input conditioning UI names

		#region Input signal Ui names 

		/// <summary>
		/// Groups the X and Y view model names for arbitrary vector, signal generator and USB UART
		/// input.
		/// </summary>
		public static class InputSignalSpecificViewModelName 
		{
			#region Arbitrary vector name

			public static class InputSignalArbitraryVectorViewModelName
			{
				public const string ChannelX = "InputSignalArbitraryVectorViewModelX";
				public const string ChannelY = "InputSignalArbitraryVectorViewModelY";
			}

			#endregion Arbitrary vector name

			#region Signal generator name 

			public static class InputSignalSignalGeneratorViewModelName
			{
				public const string ChannelX = "InputSignalSignalGeneratorViewModelX";
				public const string ChannelY = "InputSignalSignalGeneratorViewModelY";
			}

			#endregion Signal generator name

			#region Usb uart names 

			public static class InputSignalUsbUartViewModelName
			{
				public const string ChannelX = "InputSignalUsbUartViewModelX";
				public const string ChannelY = "InputSignalUsbUartViewModelY";
			}

			#endregion Usb uart names 
		}

		#endregion Input signal Ui names 

		#region Output signal 

		/// <summary>
		/// Holds the X and Y names of the linear output stage view models.
		/// </summary>
		public static class OutputSignalSpecificViewModelName
		{
			#region Linear output stage 

			public static class OutputSignalLinearOutputStageViewModelName
			{
				public const string ChannelX = "OutputSignalLinearOutputStageViewModelX";
				public const string ChannelY = "OutputSignalLinearOutputStageViewModelY";
			}

			#endregion Linear output stage 
		}

		#endregion Output signal

		#region EEPROM Mirror

		/// <summary>
		/// Sizes that the EEPROM structure uses to cut the mirror image into header, data and
		/// reserved parts.
		/// </summary>
		public static class EepromMirror
		{
			/// <summary>
			/// A static field, not a constant, so its value can be changed at run time.
			/// </summary>
			public static int ReparseEepromInterval = 2000;

			/// <summary>
			/// Used as the mirror image size. The customer-reserved block starts at this value
			/// minus its length, which is index 1014. The manager also requires at least this many
			/// bytes before it builds a structure.
			/// </summary>
			public const int MaxMirrorEepromIndex = 1024;

			/// <summary>
			/// Covers one version CRC byte, two version bytes and two data CRC bytes, so the data
			/// block starts at index 5.
			/// </summary>
			public const int EepromStructureHeaderLength = 5;

			/// <summary>
			/// Reserved bytes at the end of the image that are left out of Data and so are not
			/// covered by the data CRC.
			/// </summary>
			public const int EepromStructureCustomerReservedLength = 10;
		}

		#endregion EEPROM Mirror
	}
}
