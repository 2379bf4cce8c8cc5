using System;

namespace NeoAPI
{
	/// <summary>
	/// Acquisition Modes
	/// </summary>
	public enum AcquisitionMode
	{
		/// <summary>
		/// Continuous acquisition or time-lapse acquisition with programmable acquisition time.
		/// </summary>
		Continuous = 0,
		/// <summary>
		/// Multi frame acquisition.
		/// </summary>
		MultiFrame = 1,
		/// <summary>
		/// Single frame acquisition.
		/// </summary>
		SingleFrame = 2,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Status information about the acquisition.
	/// </summary>
	public enum AcquisitionStatusSelector
	{
		/// <summary>
		/// Checks if the device is currently doing an acquisition.
		/// </summary>
		AcquisitionActive = 0,
		/// <summary>
		/// Checks if the device is currently transferring an acquisition.
		/// </summary>
		AcquisitionTransfer = 1,
		/// <summary>
		/// Checks if the device is currently waiting for an acquisition trigger.
		/// </summary>
		AcquisitionTriggerWait = 2,
		/// <summary>
		/// Checks if the device is busy acquiring an exposure (the sensor pixels are still integrating the scene).
		/// </summary>
		ExposureActive = 3,
		/// <summary>
		/// Checks if the device is currently doing a frame.
		/// </summary>
		FrameActive = 4,
		/// <summary>
		/// Checks if the device is currently waiting for a frame trigger.
		/// </summary>
		FrameTriggerWait = 5,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Aperture Status
	/// </summary>
	public enum ApertureStatus
	{
		/// <summary>
		/// Function is active and performing a task (Auto focus).
		/// </summary>
		Busy = 0,
		/// <summary>
		/// Function has failed (Calibration or basic commands).
		/// </summary>
		Error = 1,
		/// <summary>
		/// Function is not connected.
		/// </summary>
		NotConnected = 2,
		/// <summary>
		/// Function is not initialized and has to be calibrated.
		/// </summary>
		NotInitialized = 3,
		/// <summary>
		/// Function is not supported by either the lens or the connected camera.
		/// </summary>
		NotSupported = 4,
		/// <summary>
		/// Aperture is ready to be worked with.
		/// </summary>
		Ready = 5,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Auto Function Area mode
	/// </summary>
	public enum AutoFeatureRegionMode
	{
		/// <summary>
		/// Reset Function Area to default (FullFrame).
		/// </summary>
		Off = 0,
		/// <summary>
		/// Enable Function Area according to selected settings.
		/// </summary>
		On = 1,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Reference points (offset and width) for the function areas.
	/// </summary>
	public enum AutoFeatureRegionReference
	{
		/// <summary>
		/// Offset and width of you camera image.
		/// </summary>
		Region0 = 0,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Set the Function area of interest.
	/// </summary>
	public enum AutoFeatureRegionSelector
	{
		/// <summary>
		/// Function area of interest for balance white auto.
		/// </summary>
		BalanceWhiteAuto = 0,
		/// <summary>
		/// Function area of interest for brightness management (e.g. gain auto, exposure auto).
		/// </summary>
		BrightnessAuto = 1,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Bits of Pixel Selector
	/// Selects which bit range of a pixel is processed by the processing gain block.
	/// </summary>
	public enum BOPFShift
	{
		/// <summary>
		/// bits 0 to 7 are processed.
		/// </summary>
		Bits0To7 = 0,
		/// <summary>
		/// bits 1 to 8 are processed.
		/// </summary>
		Bits1To8 = 1,
		/// <summary>
		/// bits 2 to 9 are processed.
		/// </summary>
		Bits2To9 = 2,
		/// <summary>
		/// bits 3 to 10 are processed.
		/// </summary>
		Bits3To10 = 3,
		/// <summary>
		/// bits 4 to 11 are processed.
		/// </summary>
		Bits4To11 = 4,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Automatic White Balance.
	/// </summary>
	public enum BalanceWhiteAuto
	{
		/// <summary>
		/// White balance is adjusted continuously during an acquisition.
		/// </summary>
		Continuous = 0,
		/// <summary>
		/// Disables white balance.
		/// </summary>
		Off = 1,
		/// <summary>
		/// White balance is run once. The coefficients determined by this process are used to adjust the color levels in further images.
		/// After the process has been completed, the BalanceWhiteAuto setting returns to Off.
		/// </summary>
		Once = 2,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Status of the White Balance Auto algorithm.
	/// </summary>
	public enum BalanceWhiteAutoStatus
	{
		/// <summary>
		/// Error due to too high color gains after calibration.
		/// </summary>
		ColorGainsTooHigh = 0,
		/// <summary>
		/// White balance auto status initialization.
		/// </summary>
		Initial = 1,
		/// <summary>
		/// Color gains were modified since last image (after calibration).
		/// </summary>
		Start = 2,
		/// <summary>
		/// Image was successfully evaluated.
		/// </summary>
		Success = 3,
		/// <summary>
		/// Error while image evaluation.
		/// </summary>
		Underrun = 4,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Selects the baudrate of the RS232 instance.
	/// </summary>
	public enum Baudrate
	{
		/// <summary>
		/// Selects a baudrate of 115200.
		/// </summary>
		Baud115200 = 0,
		/// <summary>
		/// Selects a baudrate of 19200.
		/// </summary>
		Baud19200 = 1,
		/// <summary>
		/// Selects a baudrate of 230400.
		/// </summary>
		Baud230400 = 2,
		/// <summary>
		/// Selects a baudrate of 38400.
		/// </summary>
		Baud38400 = 3,
		/// <summary>
		/// Selects a baudrate of 460800.
		/// </summary>
		Baud460800 = 4,
		/// <summary>
		/// Selects a baudrate of 57600.
		/// </summary>
		Baud57600 = 5,
		/// <summary>
		/// Selects a baudrate of 9600.
		/// </summary>
		Baud9600 = 6,
		/// <summary>
		/// Disables the RS232 instance to allow full decoder usage.
		/// </summary>
		RS232Off = 7,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Horizontal Pixel Binning Mode
	/// </summary>
	public enum BinningHorizontalMode
	{
		/// <summary>
		/// Calculates and sets the binned pixel value by averaging the sum of the binned pixels.
		/// </summary>
		Average = 0,
		/// <summary>
		/// Calculates and sets the binned pixel value by summing up the binned pixels.
		/// </summary>
		Sum = 1,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Selector for the Area to Bin if binning is supported by the camera.
	/// </summary>
	public enum BinningSelector
	{
		/// <summary>
		/// Region 0.
		/// </summary>
		Region0 = 0,
		/// <summary>
		/// Region 1.
		/// </summary>
		Region1 = 1,
		/// <summary>
		/// Region 2.
		/// </summary>
		Region2 = 2,
		/// <summary>
		/// Entire sensor.
		/// </summary>
		Sensor = 3,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Vertical Pixel Binning Mode
	/// </summary>
	public enum BinningVerticalMode
	{
		/// <summary>
		/// Calculates and sets the binned pixel value by averaging the sum of the binned pixels.
		/// </summary>
		Average = 0,
		/// <summary>
		/// Calculates and sets the binned pixel value by summing up the binned pixels.
		/// </summary>
		Sum = 1,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Channel to Correct With Black Level.
	/// </summary>
	public enum BlackLevelSelector
	{
		/// <summary>
		/// All is 0, so default(BlackLevelSelector) and any unset field of this type select All.
		/// </summary>
		All = 0,
		Blue = 1,
		Green = 2,
		Red = 3,
		Tap1 = 4,
		Tap2 = 5,
		U = 6,
		V = 7,
		Y = 8,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Sets the trigger mode for the black and sun suppression function block.
	/// </summary>
	public enum BlackSunSuppression
	{
		/// <summary>
		/// Default trigger mode.
		/// </summary>
		Default = 0,
		/// <summary>
		/// High trigger mode.
		/// </summary>
		High = 1,
		/// <summary>
		/// Low trigger mode.
		/// </summary>
		Low = 2,
		/// <summary>
		/// Max trigger mode.
		/// </summary>
		Max = 3,
		/// <summary>
		/// Off trigger mode.
		/// </summary>
		Off = 4,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Off is 0, so an unset value of this type reads as Off. The name is also used as a member of
	/// ChunkSelector; outside that enum, the bare name refers to this type.
	/// </summary>
	public enum BoSequencerEnable
	{
		Off = 0,
		On = 1,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Select the output pins for sequencer control.
	/// </summary>
	public enum BoSequencerIOSelector
	{
		/// <summary>
		/// The number after SequencerOutput equals the integer value, e.g. SequencerOutput2 = 2.
		/// </summary>
		SequencerOutput0 = 0,
		SequencerOutput1 = 1,
		SequencerOutput2 = 2,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Sequencer loop mode selector.
	/// </summary>
	public enum BoSequencerMode
	{
		/// <summary>
		/// Sequencer runs continuously until stopped.
		/// </summary>
		FreeRunning = 0,
		/// <summary>
		/// Sequencer runs continuously until stopped after receiving first valid acquisition trigger.
		/// </summary>
		FreeRunningInitTrigger = 1,
		/// <summary>
		/// Sequencer runs once until stopped after receiving a single valid acquisition trigger.
		/// </summary>
		FreeRunningInitTriggerOnce = 2,
		/// <summary>
		/// Sequencer runs once until stopped.
		/// </summary>
		FreeRunningOnce = 3,
		/// <summary>
		/// Sequencer runs for each valid acquisition trigger received.
		/// </summary>
		SingleStepTrigger = 4,
		/// <summary>
		/// Sequencer runs once on next valid acquisition trigger, then stop.
		/// </summary>
		SingleStepTriggerOnce = 5,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Configure the active digitization tap selections for the system. (defines active taps for system).
	/// </summary>
	public enum BoSequencerSensorDigitizationTaps
	{
		/// <summary>
		/// Allow taps 1, 2, 3 and 4 to be active.
		/// </summary>
		Four = 0,
		/// <summary>
		/// Allow tap 1 only to be active.
		/// </summary>
		One = 1,
		/// <summary>
		/// Allow taps 1 and 3 to be active.
		/// </summary>
		OneAndThree = 2,
		/// <summary>
		/// Allow taps 1 and 2 to be active.
		/// </summary>
		OneAndTwo = 3,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Selects whether the sequencer should start running when the engine is activated and the complexity level is high.
	/// </summary>
	public enum BoSequencerStart
	{
		/// <summary>
		/// Sequencer sequence starts upon next start. If SenequencerMode is enabled with Trigger, a valid image trigger is required to start sequencer. (user explicitly starts sequencer.)
		/// </summary>
		Off = 0,
		/// <summary>
		/// Sequencer sequence starts automatically upon next start. (automatically starts as soon as it is enabled).
		/// </summary>
		On = 1,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Brightness Auto priority mode.
	/// </summary>
	public enum BrightnessAutoPriority
	{
		/// <summary>
		///  Evaluate brightness exposure auto first, then the rest.
		/// </summary>
		ExposureAuto = 0,
		/// <summary>
		/// Evaluate brightness gain auto first, then the rest.
		/// </summary>
		GainAuto = 1,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Brightness Correction
	/// </summary>
	public enum BrightnessCorrection
	{
		/// <summary>
		/// Brightness correction (linear gain and offset) disabled.
		/// </summary>
		Off = 0,
		/// <summary>
		/// Brightness correction (linear gain and offset) enabled.
		/// </summary>
		On = 1,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Calibration Matrix Value
	/// </summary>
	public enum CalibrationMatrixValueSelector
	{
		/// <summary>
		/// GainRC layout with 3 rows and 4 columns, value = R*4 + C; e.g. Gain12 = 1*4 + 2 = 6.
		/// ColorTransformationValueSelector uses a 3-column layout instead (its Gain12 = 5), so the
		/// two enums cannot be cast to each other.
		/// </summary>
		Gain00 = 0,
		Gain01 = 1,
		Gain02 = 2,
		Gain03 = 3,
		Gain10 = 4,
		Gain11 = 5,
		Gain12 = 6,
		Gain13 = 7,
		Gain20 = 8,
		Gain21 = 9,
		Gain22 = 10,
		Gain23 = 11,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Selects which chunk to enable or disable.
	/// </summary>
	public enum ChunkSelector
	{
		/// <summary>
		/// Values run in alphabetical order of the names, so no integer here implies grouping;
		/// Binning (0) and the per-axis BinningHorizontal (1) and BinningVertical (2) are separate
		/// selectors. default(ChunkSelector) is Binning.
		/// </summary>
		Binning = 0,
		/// <summary>
		/// Horizontal binning applied to the chunk data.
		/// </summary>
		BinningHorizontal = 1,
		/// <summary>
		/// Vertical binning applied to the chunk data.
		/// </summary>
		BinningVertical = 2,
		/// <summary>
		/// Black level value applied to the chunk data.
		/// </summary>
		BlackLevel = 3,
		/// <summary>
		/// This member shares its name with the BoSequencerEnable enum type; inside ChunkSelector
		/// it means this member, elsewhere qualify it as ChunkSelector.BoSequencerEnable.
		/// </summary>
		BoSequencerEnable = 4,
		/// <summary>
		/// ComponentID (5) and ComponentIDValue (6) are separate selectors; the same pattern holds
		/// for RegionID/RegionIDValue and SourceID/SourceIDValue.
		/// </summary>
		ComponentID = 5,
		ComponentIDValue = 6,
		CounterValue = 7,
		DecimationHorizontal = 8,
		DecimationVertical = 9,
		/// <summary>
		/// Device temperature applied to the chunk data.
		/// </summary>
		DeviceTemperature = 10,
		EncoderStatusValue = 11,
		EncoderValue = 12,
		/// <summary>
		/// Exposure time applied to the chunk data.
		/// </summary>
		ExposureTime = 13,
		/// <summary>
		/// Frame identifier for the given frame.
		/// </summary>
		FrameID = 14,
		/// <summary>
		/// Gain value applied to chunk data.
		/// </summary>
		Gain = 15,
		/// <summary>
		/// Unlike the Component, Region and Source pairs, this enum has only the Value form for
		/// GroupID.
		/// </summary>
		GroupIDValue = 16,
		/// <summary>
		/// Chunk data containing image height of the given frame in pixels.
		/// </summary>
		Height = 17,
		/// <summary>
		/// Chunk data containing image data 
		/// </summary>
		Image = 18,
		/// <summary>
		/// Chunk data containing image control settings.
		/// </summary>
		ImageControl = 19,
		/// <summary>
		/// Chunk data containing line pitch of the given frame in pixels.
		/// </summary>
		LinePitch = 20,
		/// <summary>
		/// Chunk data containing line status information for all lines of the given frame.
		/// </summary>
		LineStatusAll = 21,
		/// <summary>
		/// Chunk data containing X Offset of the given frame in pixels.
		/// </summary>
		OffsetX = 22,
		/// <summary>
		/// Chunk data containing Y Offset of the given frame in pixels.
		/// </summary>
		OffsetY = 23,
		/// <summary>
		/// Maximum possible pixel value expressed in DN (digital numbers) for the given frame.
		/// </summary>
		PixelDynamicRangeMax = 24,
		/// <summary>
		/// Minimum possible pixel value expressed in DN (digital numbers) for the given frame.
		/// </summary>
		PixelDynamicRangeMin = 25,
		/// <summary>
		/// Chunk data containing pixel format of the given frame.
		/// </summary>
		PixelFormat = 26,
		/// <summary>
		/// Chunk data containing region ID value of the given region.
		/// </summary>
		RegionID = 27,
		/// <summary>
		/// Differs from RegionID (27) by one only because of alphabetical ordering.
		/// </summary>
		RegionIDValue = 28,
		/// <summary>
		/// Chunk data containing if the given frame is horizontally mirrored.
		/// </summary>
		ReverseX = 29,
		/// <summary>
		/// Chunk data containing if the given frame is vertically mirrored.
		/// </summary>
		ReverseY = 30,
		/// <summary>
		/// Chunk data containing  maximum axis value.
		/// </summary>
		Scan3dAxisMax = 31,
		/// <summary>
		/// Chunk data containing minimum axis value.
		/// </summary>
		Scan3dAxisMin = 32,
		/// <summary>
		/// Chunk data containing offset value for the coordinate system selected.
		/// </summary>
		Scan3dCoordinateOffset = 33,
		/// <summary>
		/// Specifies the type of measurement.
		/// </summary>
		Scan3dCoordinateReferenceValue = 34,
		/// <summary>
		/// Chunk data containing scale applied to the data in the range data pixel format.
		/// </summary>
		Scan3dCoordinateScale = 35,
		/// <summary>
		/// Chunk data containing coordinate system currently selected.
		/// </summary>
		Scan3dCoordinateSystem = 36,
		/// <summary>
		/// Chunk data containing reference for the coordinate system orientation.
		/// </summary>
		Scan3dCoordinateSystemReference = 37,
		/// <summary>
		/// Chunk data containing the transformation constant value for the conversion from Axis to Euclidean coordinates.
		/// </summary>
		Scan3dCoordinateTransformValue = 38,
		/// <summary>
		/// Chunk data containing physical unit of coordinates value.
		/// </summary>
		Scan3dDistanceUnit = 39,
		/// <summary>
		/// Chunk data containingthe flag value used to define if a pixel should be consider as an invalid pixel (True) or as a valid pixel (False).
		/// </summary>
		Scan3dInvalidDataFlag = 40,
		Scan3dInvalidDataValue = 41,
		/// <summary>
		/// Chunk data containing pixel signification
		/// </summary>
		Scan3dOutputMode = 42,
		/// <summary>
		/// Separate from BoSequencerEnable (4); the two are unrelated selector values.
		/// </summary>
		SequencerSetActive = 43,
		SourceID = 44,
		SourceIDValue = 45,
		StreamChannelID = 46,
		TimerValue = 47,
		/// <summary>
		/// Timestamp value for the given frame when the image were exposed.
		/// </summary>
		Timestamp = 48,
		/// <summary>
		/// Separate from Timestamp (48); choosing one does not select the other.
		/// </summary>
		TimestampLatchValue = 49,
		TransferBlockID = 50,
		TransferQueueCurrentBlockCount = 51,
		TransferStreamID = 52,
		/// <summary>
		/// Chunk data containing trigger control information.
		/// </summary>
		TriggerControl = 53,
		/// <summary>
		/// Separate from TriggerControl (53).
		/// </summary>
		TriggerID = 54,
		/// <summary>
		/// Chunk data containing width of the given frame in pixels.
		/// </summary>
		Width = 55,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Selects the Camera Link Configuration (taps and pixel encoding) the device will use.
	/// Cameras running at 80MHz requires the LVAL’ duty cycle be at least 70%%.
	/// An integer increase in device reported camera link frequency can be achieved by increasing sensor gain value to
	/// 1.1, 1.2, 1.3, 1.4, 1.5, ... 4.0).
	/// 
	/// </summary>
	public enum ClConfiguration
	{
		/// <summary>
		/// 24bit, 8bit per tap,
		/// Configuration number recognized by the framegrabber (hex):0x00001100
		/// </summary>
		Base = 0,
		/// <summary>
		/// 36bit, 12bit per tap,
		/// Configuration number recognized by the framegrabber (hex):
		/// 0x00013300
		/// </summary>
		DualBase = 1,
		/// <summary>
		/// 80bit, 8bit per tap,
		/// Configuration number recognized by the framegrabber (hex):0x000D2100
		/// </summary>
		EightyBit = 2,
		/// <summary>
		/// 68bit, 8bit per tap,
		/// Configuration number recognized by the framegrabber (hex):0x00062100
		/// </summary>
		Full = 3,
		/// <summary>
		/// 48bit, 8bit per tap,
		/// Configuration number recognized by the framegrabber (hex):0x00042100
		/// </summary>
		Medium = 4,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Number of time slots. Lower speed with higher count allows cabling of up to 100m.
	/// </summary>
	public enum ClTimeSlotsCount
	{
		/// <summary>
		/// One time slot; max speed = 75.4 Mbps; max cable length = 5 m.
		/// </summary>
		One = 0,
		/// <summary>
		/// Three time slots; max speed = 114.1 Mbps; max cable length = 20 m.
		/// </summary>
		Three = 1,
		/// <summary>
		/// Two time slots; max speed = 123.6 Mbps; max cable length = 18 m.
		/// </summary>
		Two = 2,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Automatic Color Transformation
	/// </summary>
	public enum ColorTransformationAuto
	{
		/// <summary>
		/// White balance is adjusted continuously during an acquisition.
		/// </summary>
		Continuous = 0,
		/// <summary>
		/// Disables white balance.
		/// </summary>
		Off = 1,
		/// <summary>
		/// White balance is run once. The coefficients determined by this process are used to adjust the color levels in further images.
		/// After the process has been completed, the ColorTransformationAuto setting returns to Off.
		/// </summary>
		Once = 2,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Selects which color transformation matrix should be chosen by default in the factory list.
	/// </summary>
	public enum ColorTransformationFactoryListSelector
	{
		/// <summary>
		/// Optimized Matrix adapted for 3000K.
		/// </summary>
		OptimizedMatrixFor3000K = 0,
		/// <summary>
		/// Optimized Matrix adapted for 3200K.
		/// </summary>
		OptimizedMatrixFor3200K = 1,
		/// <summary>
		/// Optimized Matrix adapted for 5000K.
		/// </summary>
		OptimizedMatrixFor5000K = 2,
		/// <summary>
		/// Optimized Matrix adapted for 5600K.
		/// </summary>
		OptimizedMatrixFor5600K = 3,
		/// <summary>
		/// Optimized Matrix adapted for 6500K.
		/// </summary>
		OptimizedMatrixFor6500K = 4,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Selects the color transformation to configure (RGB to RGB or RGB to YUV).
	/// </summary>
	public enum ColorTransformationSelector
	{
		/// <summary>
		/// RGB to RGB transform.
		/// </summary>
		RGBtoRGB = 0,
		/// <summary>
		/// RGB to YUV transform.
		/// </summary>
		RGBtoYUV = 1,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Selects the color transformation value to configure.
	/// </summary>
	public enum ColorTransformationValueSelector
	{
		/// <summary>
		/// Gain00 channel.
		/// </summary>
		Gain00 = 0,
		/// <summary>
		/// Gain01 channel.
		/// </summary>
		Gain01 = 1,
		/// <summary>
		/// Gain02 channel.
		/// </summary>
		Gain02 = 2,
		/// <summary>
		/// Gain10 channel.
		/// </summary>
		Gain10 = 3,
		/// <summary>
		/// Gain11 channel.
		/// </summary>
		Gain11 = 4,
		/// <summary>
		/// Gain12 channel.
		/// </summary>
		Gain12 = 5,
		/// <summary>
		/// Gain20 channel.
		/// </summary>
		Gain20 = 6,
		/// <summary>
		/// Gain21 channel.
		/// </summary>
		Gain21 = 7,
		/// <summary>
		/// Gain22 channel.
		/// </summary>
		Gain22 = 8,
		/// <summary>
		/// Offset0 channel.
		/// </summary>
		Offset0 = 9,
		/// <summary>
		/// Offset1 channel.
		/// </summary>
		Offset1 = 10,
		/// <summary>
		/// Offset2 channel.
		/// </summary>
		Offset2 = 11,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Selects the component that can produced a 3D vector.
	/// </summary>
	public enum ComponentSelector
	{
		/// <summary>
		/// Specifies the 3D image as consisting of a single component containing relative depth and confidence data. The image data does not contain any absolute range value.
		/// </summary>
		Confidence = 0,
		/// <summary>
		/// Confidence is 0, so default(ComponentSelector) is Confidence, not Disparity.
		/// </summary>
		Disparity = 1,
		/// <summary>
		/// Specifies the 3D image as consisting of a single component that represents the infrared value calculated by the camera.
		/// </summary>
		Infrared = 2,
		/// <summary>
		/// Specifies the 3D image as consisting of a single component that represents the intensity value calculated by the camera.
		/// </summary>
		Intensity = 3,
		/// <summary>
		/// Specifies the 3D image as consisting of multiple components containing multispectral data.
		/// </summary>
		Multispectral = 4,
		/// <summary>
		/// Specifies the 3D image as consisting of four components containing polarized raw data.
		/// </summary>
		PolarizedRaw = 5,
		/// <summary>
		/// Specifies the 3D image as consisting of a single component that represents depth.
		/// </summary>
		Range = 6,
		/// <summary>
		/// Specifies the 3D image as consisting of a single component that represents reflectance.
		/// </summary>
		Reflectance = 7,
		/// <summary>
		/// Specifies the 3D image as consisting of a single component that represents scatter.
		/// </summary>
		Scatter = 8,
		/// <summary>
		/// Specifies the 3D image as consisting of a single component that represents Ultraviolet.
		/// </summary>
		Ultraviolet = 9,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Activation Mode of the Counter. Selects the condition that increments the event counter.
	/// </summary>
	public enum CounterEventActivation
	{
		/// <summary>
		/// Counter starts after receiving any signal edge (falling or rising).
		/// </summary>
		AnyEdge = 0,
		/// <summary>
		/// Counter starts after receiving a falling edge signal.
		/// </summary>
		FallingEdge = 1,
		/// <summary>
		/// Counter starts after receiving a rising edge signal.
		/// </summary>
		RisingEdge = 2,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Event Source for Event Counter. Selects the event that increments the counter.
	/// </summary>
	public enum CounterEventSource
	{
		/// <summary>
		/// The counter increment event source is the firing of the acqusition end event.
		/// </summary>
		AcquisitionEnd = 0,
		/// <summary>
		/// The counter increment event source is the firing of the acqusition start event.
		/// </summary>
		AcquisitionStart = 1,
		/// <summary>
		/// The counter increment event source is the firing of the acqusition trigger event.
		/// </summary>
		AcquisitionTrigger = 2,
		/// <summary>
		/// The counter increment event source is the firing of the acqusition trigger missed event.
		/// </summary>
		AcquisitionTriggerMissed = 3,
		/// <summary>
		/// The counter increment event source is the firing of the action0 event.
		/// </summary>
		Action0 = 4,
		/// <summary>
		/// The counter increment event source is the firing of the action1 event.
		/// </summary>
		Action1 = 5,
		/// <summary>
		/// The counter increment event source is the firing of the action2 event.
		/// </summary>
		Action2 = 6,
		/// <summary>
		/// The counter increment event source is the firing of the counter0End event.
		/// </summary>
		Counter0End = 7,
		/// <summary>
		/// The counter increment event source is the firing of the counter0Start event.
		/// </summary>
		Counter0Start = 8,
		/// <summary>
		/// The counter increment event source is the firing of the counter1End event.
		/// </summary>
		Counter1End = 9,
		/// <summary>
		/// The counter increment event source is the firing of the counter1Start event.
		/// </summary>
		Counter1Start = 10,
		/// <summary>
		/// The counter increment event source is the firing of the counter2End event.
		/// </summary>
		Counter2End = 11,
		/// <summary>
		/// The counter increment event source is the firing of the counter2Start event.
		/// </summary>
		Counter2Start = 12,
		/// <summary>
		/// The counter increment event source is the firing of the encoder0 event.
		/// </summary>
		Encoder0 = 13,
		/// <summary>
		/// The counter increment event source is the firing of the encoder1 event.
		/// </summary>
		Encoder1 = 14,
		/// <summary>
		/// The counter increment event source is the firing of the encoder2 event.
		/// </summary>
		Encoder2 = 15,
		/// <summary>
		/// The counter increment event source is the firing of the exposureActive event.
		/// </summary>
		ExposureActive = 16,
		/// <summary>
		/// The counter increment event source is the firing of the exposureEnd event.
		/// </summary>
		ExposureEnd = 17,
		/// <summary>
		/// The counter increment event source is the firing of the exposureStart event.
		/// </summary>
		ExposureStart = 18,
		/// <summary>
		/// The counter increment event source is the firing of the frameBurstEnd event.
		/// </summary>
		FrameBurstEnd = 19,
		/// <summary>
		/// The counter increment event source is the firing of the frameBurstStart event.
		/// </summary>
		FrameBurstStart = 20,
		/// <summary>
		/// The counter increment event source is the firing of the frameEnd event.
		/// </summary>
		FrameEnd = 21,
		/// <summary>
		/// The counter increment event source is the firing of the frameStart event.
		/// </summary>
		FrameStart = 22,
		/// <summary>
		/// The counter increment event source is the firing of the frameTransferSkipped event.
		/// </summary>
		FrameTransferSkipped = 23,
		/// <summary>
		/// The counter increment event source is the firing of the frameTrigger event.
		/// </summary>
		FrameTrigger = 24,
		/// <summary>
		/// The counter increment event source is the firing of the frameTriggerMissed event.
		/// </summary>
		FrameTriggerMissed = 25,
		/// <summary>
		/// The counter increment event source is the firing of the line0 event.
		/// </summary>
		Line0 = 26,
		/// <summary>
		/// The counter increment event source is the firing of the line1 event.
		/// </summary>
		Line1 = 27,
		/// <summary>
		/// The counter increment event source is the firing of the line2 event.
		/// </summary>
		Line2 = 28,
		/// <summary>
		/// The counter increment event source is the firing of the lineEnd event.
		/// </summary>
		LineEnd = 29,
		/// <summary>
		/// The counter increment event source is the firing of the lineStart event.
		/// </summary>
		LineStart = 30,
		/// <summary>
		/// The counter increment event source is the firing of the lineTrigger event.
		/// </summary>
		LineTrigger = 31,
		/// <summary>
		/// The counter increment event source is the firing of the lineTriggerMissed event.
		/// </summary>
		LineTriggerMissed = 32,
		/// <summary>
		/// The counter increment event source is the firing of the linkTrigger0 event.
		/// </summary>
		LinkTrigger0 = 33,
		/// <summary>
		/// The counter increment event source is the firing of the linkTrigger1 event.
		/// </summary>
		LinkTrigger1 = 34,
		/// <summary>
		/// The counter increment event source is the firing of the linkTrigger2 event.
		/// </summary>
		LinkTrigger2 = 35,
		/// <summary>
		/// The counter increment event source is the firing of the linkTriggerMissed0 event.
		/// </summary>
		LinkTriggerMissed0 = 36,
		/// <summary>
		/// The counter increment event source is the firing of the linkTriggerMissed1 event.
		/// </summary>
		LinkTriggerMissed1 = 37,
		/// <summary>
		/// The counter increment event source is the firing of the linkTriggerMissed2 event.
		/// </summary>
		LinkTriggerMissed2 = 38,
		/// <summary>
		/// The counter increment event source is the firing of the logicBlock0 event.
		/// </summary>
		LogicBlock0 = 39,
		/// <summary>
		/// The counter increment event source is the firing of the logicBlock1 event.
		/// </summary>
		LogicBlock1 = 40,
		/// <summary>
		/// The counter increment event source is the firing of the logicBlock2 event.
		/// </summary>
		LogicBlock2 = 41,
		/// <summary>
		/// The counter increment is disabled.
		/// </summary>
		Off = 42,
		/// <summary>
		/// The counter increment event source is the firing of the softwareSignal0 event.
		/// </summary>
		SoftwareSignal0 = 43,
		/// <summary>
		/// The counter increment event source is the firing of the softwareSignal1 event.
		/// </summary>
		SoftwareSignal1 = 44,
		/// <summary>
		/// The counter increment event source is the firing of the softwareSignal2 event.
		/// </summary>
		SoftwareSignal2 = 45,
		/// <summary>
		/// The counter increment event source is the firing of the timer0End event.
		/// </summary>
		Timer0End = 46,
		/// <summary>
		/// The counter increment event source is the firing of the timer0Start event.
		/// </summary>
		Timer0Start = 47,
		/// <summary>
		/// The counter increment event source is the firing of the timer1End event.
		/// </summary>
		Timer1End = 48,
		/// <summary>
		/// The counter increment event source is the firing of the timer1Start event.
		/// </summary>
		Timer1Start = 49,
		/// <summary>
		/// The counter increment event source is the firing of the timer2End event.
		/// </summary>
		Timer2End = 50,
		/// <summary>
		/// The counter increment event source is the firing of the timer2Start event.
		/// </summary>
		Timer2Start = 51,
		/// <summary>
		/// The counter increment event source is the firing of the timestampTick event.
		/// </summary>
		TimestampTick = 52,
		/// <summary>
		/// The counter increment event source is the firing of the triggerSkipped event.
		/// </summary>
		TriggerSkipped = 53,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Activation Mode of the Counter. Selects the condition that resets the event counter.
	/// </summary>
	public enum CounterResetActivation
	{
		/// <summary>
		/// Counter reset upon any signal edge (rising or falling).
		/// </summary>
		AnyEdge = 0,
		/// <summary>
		/// Counter reset upon receiving a falling edge signal.
		/// </summary>
		FallingEdge = 1,
		/// <summary>
		/// Counter reset when signal is high.
		/// </summary>
		LevelHigh = 2,
		/// <summary>
		/// Counter reset when signal is low.
		/// </summary>
		LevelLow = 3,
		/// <summary>
		/// Counter reset upon receiving a rising edge signal.
		/// </summary>
		RisingEdge = 4,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Trigger event which manually reset the counter to it default value.
	/// </summary>
	public enum CounterResetSource
	{
		/// <summary>
		/// The counter reset event is the falling edge of the acqusition end event.
		/// </summary>
		AcquisitionEnd = 0,
		/// <summary>
		/// The counter reset event is the falling edge of the acqusition start event.
		/// </summary>
		AcquisitionStart = 1,
		/// <summary>
		/// The counter reset event is the falling edge of the acqusition trigger event.
		/// </summary>
		AcquisitionTrigger = 2,
		/// <summary>
		/// The counter reset event is the falling edge of the acqusition trigger missed event.
		/// </summary>
		AcquisitionTriggerMissed = 3,
		/// <summary>
		/// The counter reset event is the falling edge of the action0 event.
		/// </summary>
		Action0 = 4,
		/// <summary>
		/// The counter reset event is the falling edge of the action1 event.
		/// </summary>
		Action1 = 5,
		/// <summary>
		/// The counter reset event is the falling edge of the action2 event.
		/// </summary>
		Action2 = 6,
		/// <summary>
		/// The counter reset event is the falling edge of the counter0End event.
		/// </summary>
		Counter0End = 7,
		/// <summary>
		/// The counter reset event is the falling edge of the counter0Start event.
		/// </summary>
		Counter0Start = 8,
		/// <summary>
		/// The counter reset event is the falling edge of the counter1End event.
		/// </summary>
		Counter1End = 9,
		/// <summary>
		/// The counter reset event is the falling edge of the counter1Start event.
		/// </summary>
		Counter1Start = 10,
		/// <summary>
		/// The counter reset event is the falling edge of the counter2End event.
		/// </summary>
		Counter2End = 11,
		/// <summary>
		/// The counter reset event is the falling edge of the counter2Start event.
		/// </summary>
		Counter2Start = 12,
		/// <summary>
		/// The counter reset event is the falling edge of the counterTrigger event.
		/// </summary>
		CounterTrigger = 13,
		/// <summary>
		/// The counter reset event is the falling edge of the encoder0 event.
		/// </summary>
		Encoder0 = 14,
		/// <summary>
		/// The counter reset event is the falling edge of the encoder1 event.
		/// </summary>
		Encoder1 = 15,
		/// <summary>
		/// The counter reset event is the falling edge of the encoder2 event.
		/// </summary>
		Encoder2 = 16,
		/// <summary>
		/// The counter reset event is the falling edge of the exposureEnd event.
		/// </summary>
		ExposureEnd = 17,
		/// <summary>
		/// The counter reset event is the falling edge of the exposureStart event.
		/// </summary>
		ExposureStart = 18,
		/// <summary>
		/// The counter reset event is the falling edge of the frameEnd event.
		/// </summary>
		FrameEnd = 19,
		/// <summary>
		/// The counter reset event is the falling edge of the frameStart event.
		/// </summary>
		FrameStart = 20,
		/// <summary>
		/// The counter reset event is the falling edge of the frameTrigger event.
		/// </summary>
		FrameTrigger = 21,
		/// <summary>
		/// The counter reset event is the falling edge of the frameTriggerMissed event.
		/// </summary>
		FrameTriggerMissed = 22,
		/// <summary>
		/// The counter reset event is the falling edge of the line0 event.
		/// </summary>
		Line0 = 23,
		/// <summary>
		/// The counter reset event is the falling edge of the line1 event.
		/// </summary>
		Line1 = 24,
		/// <summary>
		/// The counter reset event is the falling edge of the line2 event.
		/// </summary>
		Line2 = 25,
		/// <summary>
		/// The counter reset event is the falling edge of the lineEnd event.
		/// </summary>
		LineEnd = 26,
		/// <summary>
		/// The counter reset event is the falling edge of the lineStart event.
		/// </summary>
		LineStart = 27,
		/// <summary>
		/// The counter reset event is the falling edge of the lineTrigger event.
		/// </summary>
		LineTrigger = 28,
		/// <summary>
		/// The counter reset event is the falling edge of the lineTriggerMissed event.
		/// </summary>
		LineTriggerMissed = 29,
		/// <summary>
		/// The counter reset event is the falling edge of the linkTrigger0 event.
		/// </summary>
		LinkTrigger0 = 30,
		/// <summary>
		/// The counter reset event is the falling edge of the linkTrigger1 event.
		/// </summary>
		LinkTrigger1 = 31,
		/// <summary>
		/// The counter reset event is the falling edge of the linkTrigger2 event.
		/// </summary>
		LinkTrigger2 = 32,
		/// <summary>
		/// The counter reset event is the falling edge of the logicBlock0 event.
		/// </summary>
		LogicBlock0 = 33,
		/// <summary>
		/// The counter reset event is the falling edge of the logicBlock1 event.
		/// </summary>
		LogicBlock1 = 34,
		/// <summary>
		/// The counter reset event is the falling edge of the logicBlock2 event.
		/// </summary>
		LogicBlock2 = 35,
		/// <summary>
		/// The counter reset is disabled.
		/// </summary>
		Off = 36,
		/// <summary>
		/// The counter reset event is the falling edge of the softwareSignal0 event.
		/// </summary>
		SoftwareSignal0 = 37,
		/// <summary>
		/// The counter reset event is the falling edge of the softwareSignal1 event.
		/// </summary>
		SoftwareSignal1 = 38,
		/// <summary>
		/// The counter reset event is the falling edge of the softwareSignal2 event.
		/// </summary>
		SoftwareSignal2 = 39,
		/// <summary>
		/// The counter reset event is the falling edge of the timer0End event.
		/// </summary>
		Timer0End = 40,
		/// <summary>
		/// The counter reset event is the falling edge of the timer0Start event.
		/// </summary>
		Timer0Start = 41,
		/// <summary>
		/// The counter reset event is the falling edge of the timer1End event.
		/// </summary>
		Timer1End = 42,
		/// <summary>
		/// The counter reset event is the falling edge of the timer1Start event.
		/// </summary>
		Timer1Start = 43,
		/// <summary>
		/// The counter reset event is the falling edge of the timer2End event.
		/// </summary>
		Timer2End = 44,
		/// <summary>
		/// The counter reset event is the falling edge of the timer2Start event.
		/// </summary>
		Timer2Start = 45,
		/// <summary>
		/// The counter reset event is the falling edge of the userOutput0 event.
		/// </summary>
		UserOutput0 = 46,
		/// <summary>
		/// The counter reset event is the falling edge of the userOutput1 event.
		/// </summary>
		UserOutput1 = 47,
		/// <summary>
		/// The counter reset event is the falling edge of the userOutput2 event.
		/// </summary>
		UserOutput2 = 48,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Select which counter to program.
	/// </summary>
	public enum CounterSelector
	{
		/// <summary>
		/// Program counter0.
		/// </summary>
		Counter0 = 0,
		/// <summary>
		/// Program counter1.
		/// </summary>
		Counter1 = 1,
		/// <summary>
		/// Program counter2.
		/// </summary>
		Counter2 = 2,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Custom Configuration Mode.
	/// </summary>
	public enum CustomDataConfigurationMode
	{
		/// <summary>
		/// Disable custom data configuration mode.
		/// </summary>
		Off = 0,
		/// <summary>
		/// Enables modification of custom data configuration mode.
		/// </summary>
		On = 1,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Horizontal Pixel Decimation Mode.
	/// </summary>
	public enum DecimationHorizontalMode
	{
		/// <summary>
		///  Calculates and sets the decimated pixel value by averaging the sum of the decimated pixels.
		/// </summary>
		Average = 0,
		/// <summary>
		/// Discards and sets the decimated pixel value to the first pixel of the decimated pixels.
		/// </summary>
		Discard = 1,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Vertical Pixel Decimation Mode.
	/// </summary>
	public enum DecimationVerticalMode
	{
		/// <summary>
		///  Calculates and sets the decimated pixel value by averaging the sum of the decimated pixels.
		/// </summary>
		Average = 0,
		/// <summary>
		/// Discards and sets the decimated pixel value to the first pixel of the decimated pixels.
		/// </summary>
		Discard = 1,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Defect Pixel Selector
	/// </summary>
	public enum DefectPixelListSelector
	{
		/// <summary>
		/// Column RAM table for the column correction.
		/// </summary>
		Column = 0,
		/// <summary>
		/// Pixel RAM table for the pixel correction.
		/// </summary>
		Pixel = 1,
		/// <summary>
		/// Row RAM table for the row correction.
		/// </summary>
		Row = 2,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Device Character Set.
	/// </summary>
	public enum DeviceCharacterSet
	{
		/// <summary>
		/// ASCII is 0, so an unset DeviceCharacterSet reads as ASCII.
		/// </summary>
		ASCII = 0,
		UTF16 = 1,
		UTF8 = 2,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Device Clock Selector
	/// </summary>
	public enum DeviceClockSelector
	{
		/// <summary>
		/// Camera link clock selector.
		/// </summary>
		CameraLink = 0,
		/// <summary>
		/// Sensor clock selector.
		/// </summary>
		Sensor = 1,
		/// <summary>
		/// Sensor digitization clock selector.
		/// </summary>
		SensorDigitization = 2,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Device Front UART Source
	/// </summary>
	public enum DeviceFrontUARTSource
	{
		/// <summary>
		/// Use the UART pins as the current optic control.
		/// </summary>
		OpticControl = 0,
		/// <summary>
		/// Use the UART pins as the current RS232 source.
		/// </summary>
		RS232 = 1,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Invalid is 0, so an unset field of this type reads as Invalid until a value is assigned.
	/// </summary>
	public enum DeviceLicense
	{
		/// <summary>
		/// Current license is invalid.
		/// </summary>
		Invalid = 0,
		/// <summary>
		/// Current license is valid.
		/// </summary>
		Valid = 1,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Selects the license type to query.
	/// </summary>
	public enum DeviceLicenseTypeSelector
	{
		/// <summary>
		/// Runtime License.
		/// Enables the camera runtime.
		/// </summary>
		eVARuntime = 0,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Device Link Heartbeat Mode.
	/// </summary>
	public enum DeviceLinkHeartbeatMode
	{
		/// <summary>
		/// The device link heartbeat mechanism is switched off. This mode should only be used for debugging.
		/// When it is active, the device will not monitor the communication with the transport layer consumer.
		/// </summary>
		Off = 0,
		/// <summary>
		/// The device link heartbeat mechanism is switched on.
		/// </summary>
		On = 1,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// USB0 is the only member, so every value of this type, the default included, is USB0.
	/// </summary>
	public enum DeviceLinkSelector
	{
		USB0 = 0,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Device Registers Endianness.
	/// </summary>
	public enum DeviceRegistersEndianness
	{
		/// <summary>
		/// Same member names as DeviceStreamChannelEndianness, but a different type; converting
		/// between them needs a cast or a name lookup.
		/// </summary>
		Big = 0,
		Little = 1,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Returns the type of scanning used by the device (linescan or areascan).
	/// </summary>
	public enum DeviceScanType
	{
		/// <summary>
		/// Device is an area scan camera.
		/// </summary>
		Areascan = 0,
		/// <summary>
		/// Device is an area scan 3D camera.
		/// </summary>
		Areascan3D = 1,
		/// <summary>
		/// Device is a linescan camera.
		/// </summary>
		Linescan = 2,
		/// <summary>
		/// Device is a linescan 3D camera.
		/// </summary>
		Linescan3D = 3,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Device Sensor Selector.
	/// </summary>
	public enum DeviceSensorSelector
	{
		/// <summary>
		/// Select sensor information for both sensors in linescan 3D cameras.
		/// </summary>
		All = 0,
		/// <summary>
		/// Select left sensor in linescan 3D cameras.
		/// </summary>
		Left = 1,
		/// <summary>
		/// Select right sensor in linescan 3D cameras.
		/// </summary>
		Right = 2,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Returns the type of the sensor in the device.
	/// </summary>
	public enum DeviceSensorType
	{
		/// <summary>
		/// CCD is 0, so default(DeviceSensorType) is CCD.
		/// </summary>
		CCD = 0,
		CMOS = 1,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Returns the version of the sensor used in the device.
	/// </summary>
	public enum DeviceSensorVersion
	{
		/// <summary>
		/// Values 0–3 are list positions in alphabetical order; V2 and V3 of the same model differ
		/// by 1 and carry no revision number.
		/// </summary>
		CMOSIS_CMV2000_V2 = 0,
		CMOSIS_CMV2000_V3 = 1,
		CMOSIS_CMV4000_V2 = 2,
		CMOSIS_CMV4000_V3 = 3,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Selects the SerialPort Configuration baudrate the device will use.
	/// </summary>
	public enum DeviceSerialPortBaudRate
	{
		/// <summary>
		/// Shares names with Baudrate but not values: Baud9600 is 7 here and 6 in Baudrate, because
		/// Baud921600 sits at 6 here. Convert by name.
		/// </summary>
		Baud115200 = 0,
		Baud19200 = 1,
		Baud230400 = 2,
		Baud38400 = 3,
		Baud460800 = 4,
		Baud57600 = 5,
		Baud921600 = 6,
		Baud9600 = 7,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Single-member enum; default and every valid value is CameraLink. It is a separate type from
	/// DeviceClockSelector.CameraLink and DeviceTLType.CameraLink.
	/// </summary>
	public enum DeviceSerialPortSelector
	{
		CameraLink = 0,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Returns the endianness of the stream channel. Endianness describes the order in which continuous numerical data (such as integers and floating point numbers) are transmitted over the media, and how they are interpreted.
	/// </summary>
	public enum DeviceStreamChannelEndianness
	{
		/// <summary>
		/// Same names as DeviceRegistersEndianness, but a separate type; Big is 0 in both.
		/// </summary>
		Big = 0,
		Little = 1,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Get the type of the channel.
	/// </summary>
	public enum DeviceStreamChannelType
	{
		/// <summary>
		/// Receiver is 0, so an unset channel type reads as Receiver.
		/// </summary>
		Receiver = 0,
		Transmitter = 1,
	}
}

namespace NeoAPI
{
	/// <summary>
	/// Type of defined Transport Layer used by the device.
	/// </summary>
	public enum DeviceTLType
	{
		/// <summary>
		/// Alphabetical values: CameraLink=0, CameraLinkHS=1, CoaXPress=2, Custom=3, GigEVision=4,
		/// USB3Vision=5. An unset value reads as CameraLink.
		/// </summary>
		CameraLink = 0,
		CameraLinkHS = 1,
		CoaXPress = 2,
		Custom = 3,
		GigEVision = 4,
		USB3Vision = 5,
	}
}
