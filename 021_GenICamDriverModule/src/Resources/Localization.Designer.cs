namespace GenICamDriverModule.Resources {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションと共に
    // ResGen を実行し直すか、または VS プロジェクトをビルドし直します。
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
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("GenICamDriverModule.Resources.Localization", typeof(Localization).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、現在のスレッドのカレント カルチャの
        ///   リソース検索をすべて所得します。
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
        
        /// <summary>
        ///   Acquisition control に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_AcquisitionControl {
            get {
                return ResourceManager.GetString("CameraProperties_AcquisitionControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Analog control に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_AnalogControl {
            get {
                return ResourceManager.GetString("CameraProperties_AnalogControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Auto Exposure に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_AutoExposure {
            get {
                return ResourceManager.GetString("CameraProperties_AutoExposure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Continuous に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_AutoExposure_Continuous {
            get {
                return ResourceManager.GetString("CameraProperties_AutoExposure_Continuous", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Off に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_AutoExposure_Off {
            get {
                return ResourceManager.GetString("CameraProperties_AutoExposure_Off", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Once に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_AutoExposure_Once {
            get {
                return ResourceManager.GetString("CameraProperties_AutoExposure_Once", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Auto Gain に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_AutoGain {
            get {
                return ResourceManager.GetString("CameraProperties_AutoGain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Average に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_Binning_Average {
            get {
                return ResourceManager.GetString("CameraProperties_Binning_Average", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Sum に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_Binning_Sum {
            get {
                return ResourceManager.GetString("CameraProperties_Binning_Sum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Enable frame rate に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_EnableFrameRate {
            get {
                return ResourceManager.GetString("CameraProperties_EnableFrameRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Exposure time に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_ExposureTime {
            get {
                return ResourceManager.GetString("CameraProperties_ExposureTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Frame rate に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_FrameRate {
            get {
                return ResourceManager.GetString("CameraProperties_FrameRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gain に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_Gain {
            get {
                return ResourceManager.GetString("CameraProperties_Gain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Gamma に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_Gamma {
            get {
                return ResourceManager.GetString("CameraProperties_Gamma", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Height に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_Height {
            get {
                return ResourceManager.GetString("CameraProperties_Height", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Horizontal binning に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_HorizontalBinning {
            get {
                return ResourceManager.GetString("CameraProperties_HorizontalBinning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Horizontal binning mode に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_HorizontalBinningMode {
            get {
                return ResourceManager.GetString("CameraProperties_HorizontalBinningMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Horizontal sub sampling に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_HorizontalSubSampling {
            get {
                return ResourceManager.GetString("CameraProperties_HorizontalSubSampling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Image control に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_ImageControl {
            get {
                return ResourceManager.GetString("CameraProperties_ImageControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Mirror around X に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_MirrorAroundX {
            get {
                return ResourceManager.GetString("CameraProperties_MirrorAroundX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Mirror around Y に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_MirrorAroundY {
            get {
                return ResourceManager.GetString("CameraProperties_MirrorAroundY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Offset X に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_OffsetX {
            get {
                return ResourceManager.GetString("CameraProperties_OffsetX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Offset Y に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_OffsetY {
            get {
                return ResourceManager.GetString("CameraProperties_OffsetY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   カメラ 特性 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_SystemName {
            get {
                return ResourceManager.GetString("CameraProperties_SystemName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Please input &apos;max === exposure Time === min&apos; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_Validation_ExposureTime {
            get {
                return ResourceManager.GetString("CameraProperties_Validation_ExposureTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Please input &apos;max === frame rate === min&apos; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_Validation_FrameRate {
            get {
                return ResourceManager.GetString("CameraProperties_Validation_FrameRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Please input &apos;max === gain === min&apos; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_Validation_Gain {
            get {
                return ResourceManager.GetString("CameraProperties_Validation_Gain", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Please input &apos;max === gamma === min&apos; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_Validation_Gamma {
            get {
                return ResourceManager.GetString("CameraProperties_Validation_Gamma", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Please input &apos;max === height === min&apos; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_Validation_Height {
            get {
                return ResourceManager.GetString("CameraProperties_Validation_Height", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Please input &apos;max === horizontal Binning === min&apos; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_Validation_HorizontalBinning {
            get {
                return ResourceManager.GetString("CameraProperties_Validation_HorizontalBinning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Please input &apos;max === horizontal Sub Sampling === min&apos; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_Validation_HorizontalSubSampling {
            get {
                return ResourceManager.GetString("CameraProperties_Validation_HorizontalSubSampling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Please input &apos;max === offsetX === min&apos; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_Validation_OffsetX {
            get {
                return ResourceManager.GetString("CameraProperties_Validation_OffsetX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Please input &apos;max === offsetY === min&apos; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_Validation_OffsetY {
            get {
                return ResourceManager.GetString("CameraProperties_Validation_OffsetY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Please input &apos;max === vertical Binning === min&apos; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_Validation_VerticalBinning {
            get {
                return ResourceManager.GetString("CameraProperties_Validation_VerticalBinning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Please input &apos;max === vertical Sub Sampling === min&apos; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_Validation_VerticalSubSampling {
            get {
                return ResourceManager.GetString("CameraProperties_Validation_VerticalSubSampling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Please input &apos;max === width === min&apos; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_Validation_Width {
            get {
                return ResourceManager.GetString("CameraProperties_Validation_Width", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vertical binning に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_VerticalBinning {
            get {
                return ResourceManager.GetString("CameraProperties_VerticalBinning", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vertical binning mode に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_VerticalBinningMode {
            get {
                return ResourceManager.GetString("CameraProperties_VerticalBinningMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Vertical sub sampling に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_VerticalSubSampling {
            get {
                return ResourceManager.GetString("CameraProperties_VerticalSubSampling", resourceCulture);
            }
        }
        
        /// <summary>
        ///   WhiteBalance に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_WhiteBalance {
            get {
                return ResourceManager.GetString("CameraProperties_WhiteBalance", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Width に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string CameraProperties_Width {
            get {
                return ResourceManager.GetString("CameraProperties_Width", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Get from Device に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string GetValuesFromDevice {
            get {
                return ResourceManager.GetString("GetValuesFromDevice", resourceCulture);
            }
        }
        
        /// <summary>
        ///   レンズコントローラー に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl {
            get {
                return ResourceManager.GetString("LensControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Focus Control に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_AutoFocus {
            get {
                return ResourceManager.GetString("LensControl_AutoFocus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Auto focus reset に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_AutoFocusReset {
            get {
                return ResourceManager.GetString("LensControl_AutoFocusReset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Enable Autofocus に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_EnableAutoFocus {
            get {
                return ResourceManager.GetString("LensControl_EnableAutoFocus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Enable lens controller に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_EnableLensControl {
            get {
                return ResourceManager.GetString("LensControl_EnableLensControl", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Execute autofocus に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_ExecuteAutoFocus {
            get {
                return ResourceManager.GetString("LensControl_ExecuteAutoFocus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Execute auto focus reset に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_ExecuteAutoFocusReset {
            get {
                return ResourceManager.GetString("LensControl_ExecuteAutoFocusReset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Focal power に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_FocalPower {
            get {
                return ResourceManager.GetString("LensControl_FocalPower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Focus initialize に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_FocusInitialize {
            get {
                return ResourceManager.GetString("LensControl_FocusInitialize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Focus stepper に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_FocusStepper {
            get {
                return ResourceManager.GetString("LensControl_FocusStepper", resourceCulture);
            }
        }
        
        /// <summary>
        ///   レンズ接続 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_LensConnection {
            get {
                return ResourceManager.GetString("LensControl_LensConnection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Lens status に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_LensStatus {
            get {
                return ResourceManager.GetString("LensControl_LensStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   L に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_GartaVik_AutofocusAOISize_L {
            get {
                return ResourceManager.GetString("LensControl_GartaVik_AutofocusAOISize_L", resourceCulture);
            }
        }
        
        /// <summary>
        ///   M に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_GartaVik_AutofocusAOISize_M {
            get {
                return ResourceManager.GetString("LensControl_GartaVik_AutofocusAOISize_M", resourceCulture);
            }
        }
        
        /// <summary>
        ///   S に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_GartaVik_AutofocusAOISize_S {
            get {
                return ResourceManager.GetString("LensControl_GartaVik_AutofocusAOISize_S", resourceCulture);
            }
        }
        
        /// <summary>
        ///   XL に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_GartaVik_AutofocusAOISize_XL {
            get {
                return ResourceManager.GetString("LensControl_GartaVik_AutofocusAOISize_XL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   EepromConfigData に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_GartaVik_ConfigData_EEPROM {
            get {
                return ResourceManager.GetString("LensControl_GartaVik_ConfigData_EEPROM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ManualConfigData に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_GartaVik_ConfigData_Manual {
            get {
                return ResourceManager.GetString("LensControl_GartaVik_ConfigData_Manual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   CurrentMode に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_GartaVik_LensMode_CurrentMode {
            get {
                return ResourceManager.GetString("LensControl_GartaVik_LensMode_CurrentMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   PowerMode に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_GartaVik_LensMode_PowerMode {
            get {
                return ResourceManager.GetString("LensControl_GartaVik_LensMode_PowerMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Jalvinix Engineering に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering", resourceCulture);
            }
        }
        
        /// <summary>
        ///   AOI Offset X に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering_AOIOffsetX {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering_AOIOffsetX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   AOI Offset Y に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering_AOIOffsetY {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering_AOIOffsetY", resourceCulture);
            }
        }
        
        /// <summary>
        ///   AOI Size に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering_AOISize {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering_AOISize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Autofocus に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering_Autofocus {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering_Autofocus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Large | 1024×1024 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering_AutofocusAOISize_L {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering_AutofocusAOISize_L", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Medium | 512x512 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering_AutofocusAOISize_M {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering_AutofocusAOISize_M", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Small | 256x256 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering_AutofocusAOISize_S {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering_AutofocusAOISize_S", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Extra Large | 2048x2048 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering_AutofocusAOISize_XL {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering_AutofocusAOISize_XL", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Frame count に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering_AutofocusFrameCount {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering_AutofocusFrameCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Autofocus status に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering_AutofocusStatus {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering_AutofocusStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   EEPROM | Load configuration from the EEPROM retrieving the AMOUNT_OF_BYTES starting from START_ADDRESS に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering_ConfigData_EEPROM {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering_ConfigData_EEPROM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Manual | Manual setting from driver に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering_ConfigData_Manual {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering_ConfigData_Manual", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ConfigurationDataType に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering_ConfigurationData {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering_ConfigurationData", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Enable autofocus に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering_EnableAutofocus {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering_EnableAutofocus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Lens Current に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering_LensCurrent {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering_LensCurrent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   LensMode に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering_LensMode {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering_LensMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Current Mode に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering_LensMode_CurrentMode {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering_LensMode_CurrentMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Power Mode に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering_LensMode_PowerMode {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering_LensMode_PowerMode", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Lens power に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering_LensPower {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering_LensPower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Max negative current に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering_MaxNegativeCurrent {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering_MaxNegativeCurrent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Max positive current に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering_MaxPositiveCurrent {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering_MaxPositiveCurrent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Resulting current に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering_ResultingCurrent {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering_ResultingCurrent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Start power に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering_ResultingPower {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering_ResultingPower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Serial number に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering_SerialNumber {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering_SerialNumber", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Start current に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering_StartCurrent {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering_StartCurrent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Start power に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering_StartPower {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering_StartPower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Stop current に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering_StopCurrent {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering_StopCurrent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Stop power に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering_StopPower {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering_StopPower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Temperature に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_JalvinixEngineering_Temperature {
            get {
                return ResourceManager.GetString("LensControl_JalvinixEngineering_Temperature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   レンズコントロール に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_SystemName {
            get {
                return ResourceManager.GetString("LensControl_SystemName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Please input &apos;max === focal power === min&apos; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_Validation_FocalPower {
            get {
                return ResourceManager.GetString("LensControl_Validation_FocalPower", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Please input &apos;min === focus stepper === max&apos; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_Validation_FocusStepper {
            get {
                return ResourceManager.GetString("LensControl_Validation_FocusStepper", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Please input &apos;stepper &gt;= min
        ///&apos; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_Validation_FocusStepperLowerLimit {
            get {
                return ResourceManager.GetString("LensControl_Validation_FocusStepperLowerLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Please input &apos;stepper &lt;= max
        ///&apos; に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LensControl_Validation_FocusStepperUpperLimit {
            get {
                return ResourceManager.GetString("LensControl_Validation_FocusStepperUpperLimit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   ライブ画像 に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LiveView_SystemName {
            get {
                return ResourceManager.GetString("LiveView_SystemName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   There is no image. に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string LiveView_ThereIsNoImageNotification {
            get {
                return ResourceManager.GetString("LiveView_ThereIsNoImageNotification", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Real-time input に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string RealTimeInput {
            get {
                return ResourceManager.GetString("RealTimeInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Set to Device に類似しているローカライズされた文字列を検索します。
        /// </summary>
        public static string SetToDevice {
            get {
                return ResourceManager.GetString("SetToDevice", resourceCulture);
            }
        }
    }
}
