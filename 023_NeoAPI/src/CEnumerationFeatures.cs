// Written for this build: the enumeration-feature wrappers that FeatureAccess names and no file holds. Each has only
// what FeatureAccess calls (the wrapping constructor and getCPtr), in the form of the other C* wrappers; the value
// enumerations they stand for are the plain enums of the same name without the C.
namespace NeoAPI {

using System;
using System.Runtime.InteropServices;

public class CApertureStatus : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CApertureStatus(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CApertureStatus_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CApertureStatus obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CAutoFeatureRegionMode : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CAutoFeatureRegionMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CAutoFeatureRegionMode_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CAutoFeatureRegionMode obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CAutoFeatureRegionReference : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CAutoFeatureRegionReference(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CAutoFeatureRegionReference_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CAutoFeatureRegionReference obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CAutoFeatureRegionSelector : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CAutoFeatureRegionSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CAutoFeatureRegionSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CAutoFeatureRegionSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CBOPFShift : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CBOPFShift(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CBOPFShift_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CBOPFShift obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CBalanceWhiteAuto : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CBalanceWhiteAuto(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CBalanceWhiteAuto_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CBalanceWhiteAuto obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CBalanceWhiteAutoStatus : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CBalanceWhiteAutoStatus(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CBalanceWhiteAutoStatus_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CBalanceWhiteAutoStatus obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CBaudrate : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CBaudrate(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CBaudrate_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CBaudrate obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CBinningHorizontalMode : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CBinningHorizontalMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CBinningHorizontalMode_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CBinningHorizontalMode obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CBinningSelector : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CBinningSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CBinningSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CBinningSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CBinningVerticalMode : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CBinningVerticalMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CBinningVerticalMode_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CBinningVerticalMode obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CBlackLevelSelector : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CBlackLevelSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CBlackLevelSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CBlackLevelSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CBlackSunSuppression : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CBlackSunSuppression(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CBlackSunSuppression_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CBlackSunSuppression obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CBoSequencerEnable : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CBoSequencerEnable(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CBoSequencerEnable_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CBoSequencerEnable obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CBoSequencerIOSelector : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CBoSequencerIOSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CBoSequencerIOSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CBoSequencerIOSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CBoSequencerMode : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CBoSequencerMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CBoSequencerMode_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CBoSequencerMode obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CBoSequencerSensorDigitizationTaps : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CBoSequencerSensorDigitizationTaps(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CBoSequencerSensorDigitizationTaps_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CBoSequencerSensorDigitizationTaps obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CBoSequencerStart : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CBoSequencerStart(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CBoSequencerStart_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CBoSequencerStart obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CBrightnessAutoPriority : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CBrightnessAutoPriority(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CBrightnessAutoPriority_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CBrightnessAutoPriority obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CBrightnessCorrection : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CBrightnessCorrection(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CBrightnessCorrection_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CBrightnessCorrection obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CCalibrationMatrixValueSelector : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CCalibrationMatrixValueSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CCalibrationMatrixValueSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CCalibrationMatrixValueSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CLineSource : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CLineSource(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CLineSource_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CLineSource obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CMemoryActivePart : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CMemoryActivePart(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CMemoryActivePart_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CMemoryActivePart obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CMemoryMode : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CMemoryMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CMemoryMode_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CMemoryMode obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CMemoryPartIncrementSource : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CMemoryPartIncrementSource(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CMemoryPartIncrementSource_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CMemoryPartIncrementSource obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CMemoryPartMode : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CMemoryPartMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CMemoryPartMode_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CMemoryPartMode obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CMemoryPartSelector : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CMemoryPartSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CMemoryPartSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CMemoryPartSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class COpticControllerSelector : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal COpticControllerSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.COpticControllerSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(COpticControllerSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class COpticControllerStatus : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal COpticControllerStatus(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.COpticControllerStatus_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(COpticControllerStatus obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CPartialScanEnabled : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CPartialScanEnabled(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CPartialScanEnabled_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CPartialScanEnabled obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CPixelFormat : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CPixelFormat(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CPixelFormat_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CPixelFormat obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CPtpClockAccuracy : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CPtpClockAccuracy(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CPtpClockAccuracy_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CPtpClockAccuracy obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CRegionMode : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CRegionMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CRegionMode_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CRegionMode obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CRegionSelector : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CRegionSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CRegionSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CRegionSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CRegionTransferMode : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CRegionTransferMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CRegionTransferMode_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CRegionTransferMode obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CSIControl : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CSIControl(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CSIControl_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CSIControl obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CSensorADDigitization : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CSensorADDigitization(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CSensorADDigitization_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CSensorADDigitization obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CSensorDigitizationTaps : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CSensorDigitizationTaps(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CSensorDigitizationTaps_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CSensorDigitizationTaps obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CSensorShutterMode : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CSensorShutterMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CSensorShutterMode_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CSensorShutterMode obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CSensorTaps : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CSensorTaps(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CSensorTaps_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CSensorTaps obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CSequencerConfigurationMode : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CSequencerConfigurationMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CSequencerConfigurationMode_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CSequencerConfigurationMode obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CSequencerFeatureSelector : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CSequencerFeatureSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CSequencerFeatureSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CSequencerFeatureSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CSequencerMode : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CSequencerMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CSequencerMode_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CSequencerMode obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CSequencerTriggerActivation : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CSequencerTriggerActivation(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CSequencerTriggerActivation_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CSequencerTriggerActivation obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CSequencerTriggerSource : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CSequencerTriggerSource(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CSequencerTriggerSource_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CSequencerTriggerSource obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CShadingSelector : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CShadingSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CShadingSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CShadingSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CSharpeningMode : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CSharpeningMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CSharpeningMode_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CSharpeningMode obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CSourceID : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CSourceID(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CSourceID_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CSourceID obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CSourceSelector : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CSourceSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CSourceSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CSourceSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CSwitchPortSelector : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CSwitchPortSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CSwitchPortSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CSwitchPortSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CTestPattern : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CTestPattern(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CTestPattern_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CTestPattern obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CTestPatternGeneratorSelector : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CTestPatternGeneratorSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CTestPatternGeneratorSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CTestPatternGeneratorSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CTimerSelector : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CTimerSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CTimerSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CTimerSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CTimerTriggerActivation : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CTimerTriggerActivation(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CTimerTriggerActivation_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CTimerTriggerActivation obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CTimerTriggerSource : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CTimerTriggerSource(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CTimerTriggerSource_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CTimerTriggerSource obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CTransferControlMode : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CTransferControlMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CTransferControlMode_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CTransferControlMode obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CTransferOperationMode : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CTransferOperationMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CTransferOperationMode_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CTransferOperationMode obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CTransferSelector : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CTransferSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CTransferSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CTransferSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CTransferStatusSelector : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CTransferStatusSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CTransferStatusSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CTransferStatusSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CTriggerActivation : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CTriggerActivation(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CTriggerActivation_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CTriggerActivation obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CTriggerMode : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CTriggerMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CTriggerMode_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CTriggerMode obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CTriggerOverlap : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CTriggerOverlap(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CTriggerOverlap_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CTriggerOverlap obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CTriggerSelector : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CTriggerSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CTriggerSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CTriggerSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CTriggerSource : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CTriggerSource(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CTriggerSource_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CTriggerSource obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CUserOutputSelector : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CUserOutputSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CUserOutputSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CUserOutputSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CUserSetDefault : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CUserSetDefault(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CUserSetDefault_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CUserSetDefault obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CUserSetFeatureSelector : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CUserSetFeatureSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CUserSetFeatureSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CUserSetFeatureSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CUserSetSelector : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CUserSetSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CUserSetSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CUserSetSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CboCalibrationDataConfigurationMode : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CboCalibrationDataConfigurationMode(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CboCalibrationDataConfigurationMode_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CboCalibrationDataConfigurationMode obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CboCalibrationMatrixSelector : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CboCalibrationMatrixSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CboCalibrationMatrixSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CboCalibrationMatrixSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CboCalibrationMatrixValueSelector : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CboCalibrationMatrixValueSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CboCalibrationMatrixValueSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CboCalibrationMatrixValueSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CboCalibrationVectorSelector : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CboCalibrationVectorSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CboCalibrationVectorSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CboCalibrationVectorSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CboCalibrationVectorValueSelector : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CboCalibrationVectorValueSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CboCalibrationVectorValueSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CboCalibrationVectorValueSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CboGeometryDistortionValueSelector : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CboGeometryDistortionValueSelector(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CboGeometryDistortionValueSelector_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CboGeometryDistortionValueSelector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

public class CboSerialConfigBaudRate : NeoAPI.EnumerationFeature {
  private HandleRef swigCPtr;

  internal CboSerialConfigBaudRate(IntPtr cPtr, bool cMemoryOwn) : base(neoapi_csharpPINVOKE.CboSerialConfigBaudRate_SWIGUpcast(cPtr), cMemoryOwn) {
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(CboSerialConfigBaudRate obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
}

}
