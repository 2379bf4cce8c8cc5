using System.Reflection;

namespace FoVSetup.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    public class Localization {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Localization() {
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("FoVSetup.Resources.Localization", MethodInfo.GetCurrentMethod()?.DeclaringType?.Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string ConfigFailed {
            get {
                return ResourceManager.GetString("ConfigFailed", resourceCulture);
            }
        }
        
        public static string ConfigLoaded {
            get {
                return ResourceManager.GetString("ConfigLoaded", resourceCulture);
            }
        }
        
        public static string ExtendedFov_ClickToExposure {
            get {
                return ResourceManager.GetString("ExtendedFov_ClickToExposure", resourceCulture);
            }
        }
        
        public static string ExtendedFov_ClickToFocus {
            get {
                return ResourceManager.GetString("ExtendedFov_ClickToFocus", resourceCulture);
            }
        }
        
        public static string ExtendedFov_ET {
            get {
                return ResourceManager.GetString("ExtendedFov_ET", resourceCulture);
            }
        }
        
        public static string ExtendedFov_FP {
            get {
                return ResourceManager.GetString("ExtendedFov_FP", resourceCulture);
            }
        }
        
        public static string ExtendedFov_FullScreen {
            get {
                return ResourceManager.GetString("ExtendedFov_FullScreen", resourceCulture);
            }
        }
        
        public static string ExtendedFov_LoadMirrorCalibrationJson {
            get {
                return ResourceManager.GetString("ExtendedFov_LoadMirrorCalibrationJson", resourceCulture);
            }
        }
        
        public static string ExtendedFov_Rotation {
            get {
                return ResourceManager.GetString("ExtendedFov_Rotation", resourceCulture);
            }
        }
        
        public static string ExtendedFov_RT {
            get {
                return ResourceManager.GetString("ExtendedFov_RT", resourceCulture);
            }
        }
        
        public static string ExtendedFov_Settings {
            get {
                return ResourceManager.GetString("ExtendedFov_Settings", resourceCulture);
            }
        }
        
        public static string ExtendedFov_TimePerImage {
            get {
                return ResourceManager.GetString("ExtendedFov_TimePerImage", resourceCulture);
            }
        }
        
        public static string ExtendedFov_X {
            get {
                return ResourceManager.GetString("ExtendedFov_X", resourceCulture);
            }
        }
        
        public static string ExtendedFov_Y {
            get {
                return ResourceManager.GetString("ExtendedFov_Y", resourceCulture);
            }
        }
        
        public static string SystemName_ExtendedFov {
            get {
                return ResourceManager.GetString("SystemName_ExtendedFov", resourceCulture);
            }
        }
    }
}
