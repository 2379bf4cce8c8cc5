namespace FenbeZa.Resources {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Localization {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Localization() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FenbeZa.Resources.Localization", typeof(Localization).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string ActiveFocalPower {
            get {
                return ResourceManager.GetString("ActiveFocalPower", resourceCulture);
            }
        }
        
        public static string ActiveTriggerSense {
            get {
                return ResourceManager.GetString("ActiveTriggerSense", resourceCulture);
            }
        }
        
        public static string Add {
            get {
                return ResourceManager.GetString("Add", resourceCulture);
            }
        }
        
        public static string AnalogMode {
            get {
                return ResourceManager.GetString("AnalogMode", resourceCulture);
            }
        }
        
        public static string AnalogProfile {
            get {
                return ResourceManager.GetString("AnalogProfile", resourceCulture);
            }
        }
        
        public static string AnalogTransition {
            get {
                return ResourceManager.GetString("AnalogTransition", resourceCulture);
            }
        }
        
        public static string CableLength {
            get {
                return ResourceManager.GetString("CableLength", resourceCulture);
            }
        }
        
        public static string ChangeConfiguration {
            get {
                return ResourceManager.GetString("ChangeConfiguration", resourceCulture);
            }
        }
        
        public static string Channel {
            get {
                return ResourceManager.GetString("Channel", resourceCulture);
            }
        }
        
        public static string Clear {
            get {
                return ResourceManager.GetString("Clear", resourceCulture);
            }
        }
        
        public static string Configuration {
            get {
                return ResourceManager.GetString("Configuration", resourceCulture);
            }
        }
        
        public static string ConfigurationParametersCaution {
            get {
                return ResourceManager.GetString("ConfigurationParametersCaution", resourceCulture);
            }
        }
        
        public static string ConfirmClearConfigurationHeader {
            get {
                return ResourceManager.GetString("ConfirmClearConfigurationHeader", resourceCulture);
            }
        }
        
        public static string ConfirmClearConfigurationMessage {
            get {
                return ResourceManager.GetString("ConfirmClearConfigurationMessage", resourceCulture);
            }
        }
        
        public static string ConfirmSaveConfigurationHeader {
            get {
                return ResourceManager.GetString("ConfirmSaveConfigurationHeader", resourceCulture);
            }
        }
        
        public static string ConfirmSaveConfigurationMessage {
            get {
                return ResourceManager.GetString("ConfirmSaveConfigurationMessage", resourceCulture);
            }
        }
        
        public static string Continuous {
            get {
                return ResourceManager.GetString("Continuous", resourceCulture);
            }
        }
        
        public static string ContinuousMode {
            get {
                return ResourceManager.GetString("ContinuousMode", resourceCulture);
            }
        }
        
        public static string DegreeCelsius {
            get {
                return ResourceManager.GetString("DegreeCelsius", resourceCulture);
            }
        }
        
        public static string Delete {
            get {
                return ResourceManager.GetString("Delete", resourceCulture);
            }
        }
        
        public static string DeviceError_DeviceIsDisconnected {
            get {
                return ResourceManager.GetString("DeviceError_DeviceIsDisconnected", resourceCulture);
            }
        }
        
        public static string DoNotPowerOff {
            get {
                return ResourceManager.GetString("DoNotPowerOff", resourceCulture);
            }
        }
        
        public static string DriverConfiguration {
            get {
                return ResourceManager.GetString("DriverConfiguration", resourceCulture);
            }
        }
        
        public static string Duration {
            get {
                return ResourceManager.GetString("Duration", resourceCulture);
            }
        }
        
        public static string EpromReadWrite {
            get {
                return ResourceManager.GetString("EpromReadWrite", resourceCulture);
            }
        }
        
        public static string Export {
            get {
                return ResourceManager.GetString("Export", resourceCulture);
            }
        }
        
        public static string ExportFailed {
            get {
                return ResourceManager.GetString("ExportFailed", resourceCulture);
            }
        }
        
        public static string ExportSuccess {
            get {
                return ResourceManager.GetString("ExportSuccess", resourceCulture);
            }
        }
        
        public static string FirmwareVersion {
            get {
                return ResourceManager.GetString("FirmwareVersion", resourceCulture);
            }
        }
        
        public static string FocalPowerRangeNotification {
            get {
                return ResourceManager.GetString("FocalPowerRangeNotification", resourceCulture);
            }
        }
        
        public static string FocalRange {
            get {
                return ResourceManager.GetString("FocalRange", resourceCulture);
            }
        }
        
        public static string FocalSystem {
            get {
                return ResourceManager.GetString("FocalSystem", resourceCulture);
            }
        }
        
        public static string IdleFocalPower {
            get {
                return ResourceManager.GetString("IdleFocalPower", resourceCulture);
            }
        }
        
        public static string IdleTriggerSense {
            get {
                return ResourceManager.GetString("IdleTriggerSense", resourceCulture);
            }
        }
        
        public static string Import {
            get {
                return ResourceManager.GetString("Import", resourceCulture);
            }
        }
        
        public static string ImportFailed {
            get {
                return ResourceManager.GetString("ImportFailed", resourceCulture);
            }
        }
        
        public static string ImportSuccess {
            get {
                return ResourceManager.GetString("ImportSuccess", resourceCulture);
            }
        }
        
        public static string Index {
            get {
                return ResourceManager.GetString("Index", resourceCulture);
            }
        }
        
        public static string Insert {
            get {
                return ResourceManager.GetString("Insert", resourceCulture);
            }
        }
        
        public static string IP {
            get {
                return ResourceManager.GetString("IP", resourceCulture);
            }
        }
        
        public static string LensResonantFrequency {
            get {
                return ResourceManager.GetString("LensResonantFrequency", resourceCulture);
            }
        }
        
        public static string LensTemperature {
            get {
                return ResourceManager.GetString("LensTemperature", resourceCulture);
            }
        }
        
        public static string MaximumCurrent {
            get {
                return ResourceManager.GetString("MaximumCurrent", resourceCulture);
            }
        }
        
        public static string MaximumFocalPower {
            get {
                return ResourceManager.GetString("MaximumFocalPower", resourceCulture);
            }
        }
        
        public static string MinimumCurrent {
            get {
                return ResourceManager.GetString("MinimumCurrent", resourceCulture);
            }
        }
        
        public static string MinimumFocalPower {
            get {
                return ResourceManager.GetString("MinimumFocalPower", resourceCulture);
            }
        }
        
        public static string NoEEPROMConfiguration {
            get {
                return ResourceManager.GetString("NoEEPROMConfiguration", resourceCulture);
            }
        }
        
        public static string NoEEPROMRange {
            get {
                return ResourceManager.GetString("NoEEPROMRange", resourceCulture);
            }
        }
        
        public static string None {
            get {
                return ResourceManager.GetString("None", resourceCulture);
            }
        }
        
        public static string NonLinearAnalogTransition {
            get {
                return ResourceManager.GetString("NonLinearAnalogTransition", resourceCulture);
            }
        }
        
        public static string NumberOfPointsOutOfRange {
            get {
                return ResourceManager.GetString("NumberOfPointsOutOfRange", resourceCulture);
            }
        }
        
        public static string NumberOfRows {
            get {
                return ResourceManager.GetString("NumberOfRows", resourceCulture);
            }
        }
        
        public static string NumberOfStaircaseSteps {
            get {
                return ResourceManager.GetString("NumberOfStaircaseSteps", resourceCulture);
            }
        }
        
        public static string OncePerTrigger {
            get {
                return ResourceManager.GetString("OncePerTrigger", resourceCulture);
            }
        }
        
        public static string OperationMode {
            get {
                return ResourceManager.GetString("OperationMode", resourceCulture);
            }
        }
        
        public static string OptionFlags {
            get {
                return ResourceManager.GetString("OptionFlags", resourceCulture);
            }
        }
        
        public static string Period {
            get {
                return ResourceManager.GetString("Period", resourceCulture);
            }
        }
        
        public static string PlusCurrentFocalPower {
            get {
                return ResourceManager.GetString("PlusCurrentFocalPower", resourceCulture);
            }
        }
        
        public static string PlusCurrentSettings {
            get {
                return ResourceManager.GetString("PlusCurrentSettings", resourceCulture);
            }
        }
        
        public static string ProgrammablePoints {
            get {
                return ResourceManager.GetString("ProgrammablePoints", resourceCulture);
            }
        }
        
        public static string ReadValuesFromDevice {
            get {
                return ResourceManager.GetString("ReadValuesFromDevice", resourceCulture);
            }
        }
        
        public static string RealTimeInput {
            get {
                return ResourceManager.GetString("RealTimeInput", resourceCulture);
            }
        }
        
        public static string RowsPerPage {
            get {
                return ResourceManager.GetString("RowsPerPage", resourceCulture);
            }
        }
        
        public static string Run {
            get {
                return ResourceManager.GetString("Run", resourceCulture);
            }
        }
        
        public static string SaveToMemory {
            get {
                return ResourceManager.GetString("SaveToMemory", resourceCulture);
            }
        }
        
        public static string SawtoothWave {
            get {
                return ResourceManager.GetString("SawtoothWave", resourceCulture);
            }
        }
        
        public static string SawtoothWaveContinuous {
            get {
                return ResourceManager.GetString("SawtoothWaveContinuous", resourceCulture);
            }
        }
        
        public static string SawtoothWaveOncePerTrigger {
            get {
                return ResourceManager.GetString("SawtoothWaveOncePerTrigger", resourceCulture);
            }
        }
        
        public static string SetToDevice {
            get {
                return ResourceManager.GetString("SetToDevice", resourceCulture);
            }
        }
        
        public static string SineWave {
            get {
                return ResourceManager.GetString("SineWave", resourceCulture);
            }
        }
        
        public static string SineWaveContinuous {
            get {
                return ResourceManager.GetString("SineWaveContinuous", resourceCulture);
            }
        }
        
        public static string SineWaveOncePerTrigger {
            get {
                return ResourceManager.GetString("SineWaveOncePerTrigger", resourceCulture);
            }
        }
        
        public static string SingleShotStepPoints {
            get {
                return ResourceManager.GetString("SingleShotStepPoints", resourceCulture);
            }
        }
        
        public static string SquareWave {
            get {
                return ResourceManager.GetString("SquareWave", resourceCulture);
            }
        }
        
        public static string SquareWaveContinuous {
            get {
                return ResourceManager.GetString("SquareWaveContinuous", resourceCulture);
            }
        }
        
        public static string SquareWaveOncePerTrigger {
            get {
                return ResourceManager.GetString("SquareWaveOncePerTrigger", resourceCulture);
            }
        }
        
        public static string StaircaseWave {
            get {
                return ResourceManager.GetString("StaircaseWave", resourceCulture);
            }
        }
        
        public static string StaircaseWaveContinuous {
            get {
                return ResourceManager.GetString("StaircaseWaveContinuous", resourceCulture);
            }
        }
        
        public static string StaircaseWaveOncePerTrigger {
            get {
                return ResourceManager.GetString("StaircaseWaveOncePerTrigger", resourceCulture);
            }
        }
        
        public static string StartIndex {
            get {
                return ResourceManager.GetString("StartIndex", resourceCulture);
            }
        }
        
        public static string StepPoints {
            get {
                return ResourceManager.GetString("StepPoints", resourceCulture);
            }
        }
        
        public static string StepPointsContinuous {
            get {
                return ResourceManager.GetString("StepPointsContinuous", resourceCulture);
            }
        }
        
        public static string StepSequence {
            get {
                return ResourceManager.GetString("StepSequence", resourceCulture);
            }
        }
        
        public static string SwitchedMode {
            get {
                return ResourceManager.GetString("SwitchedMode", resourceCulture);
            }
        }
        
        public static string TemperatureSensor {
            get {
                return ResourceManager.GetString("TemperatureSensor", resourceCulture);
            }
        }
        
        public static string Time {
            get {
                return ResourceManager.GetString("Time", resourceCulture);
            }
        }
        
        public static string TriangleWave {
            get {
                return ResourceManager.GetString("TriangleWave", resourceCulture);
            }
        }
        
        public static string TriangleWaveContinuous {
            get {
                return ResourceManager.GetString("TriangleWaveContinuous", resourceCulture);
            }
        }
        
        public static string TriangleWaveOncePerTrigger {
            get {
                return ResourceManager.GetString("TriangleWaveOncePerTrigger", resourceCulture);
            }
        }
        
        public static string Trigger {
            get {
                return ResourceManager.GetString("Trigger", resourceCulture);
            }
        }
        
        public static string TriggerSense {
            get {
                return ResourceManager.GetString("TriggerSense", resourceCulture);
            }
        }
        
        public static string Unknown {
            get {
                return ResourceManager.GetString("Unknown", resourceCulture);
            }
        }
        
        public static string UpdateCrc {
            get {
                return ResourceManager.GetString("UpdateCrc", resourceCulture);
            }
        }
        
        public static string Voltage {
            get {
                return ResourceManager.GetString("Voltage", resourceCulture);
            }
        }
        
        public static string VoltageRangeNotification {
            get {
                return ResourceManager.GetString("VoltageRangeNotification", resourceCulture);
            }
        }
        
        public static string Waveform {
            get {
                return ResourceManager.GetString("Waveform", resourceCulture);
            }
        }
        
        public static string WaveformMode {
            get {
                return ResourceManager.GetString("WaveformMode", resourceCulture);
            }
        }
        
        public static string Write {
            get {
                return ResourceManager.GetString("Write", resourceCulture);
            }
        }
    }
}
