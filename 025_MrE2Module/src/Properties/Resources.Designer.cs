namespace MrE2Module.Properties {
    /// <summary>
    /// Pictures of the board and its mirror heads (blank placeholders: the art is not in the repository).
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MrE2Module.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        internal static System.Drawing.Bitmap MR_E_2_base_unit {
            get {
                object obj = ResourceManager.GetObject("MR_E_2_base_unit", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap MR_E_2_mirror_head {
            get {
                object obj = ResourceManager.GetObject("MR_E_2_mirror_head", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
        internal static System.Drawing.Bitmap MR_10_30 {
            get {
                object obj = ResourceManager.GetObject("MR_10_30", resourceCulture);
                return ((System.Drawing.Bitmap)(obj));
            }
        }
    }
}
