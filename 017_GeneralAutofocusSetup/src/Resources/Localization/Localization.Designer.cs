namespace GeneralAutofocusSetup.Resources.Localization
{
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public class Localization
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal Localization()
        {
        }

        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("GeneralAutofocusSetup.Resources.Localization.Localization", typeof(Localization).Assembly);

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>
        ///   Looks up a localized string similar to Autofocus failed..
        /// </summary>
        public static string AutofocusWidgetView_AutofocusFailed => ResourceManager.GetString("AutofocusWidgetView_AutofocusFailed", Culture);

        /// <summary>
        ///   Looks up a localized string similar to Autofocus failed: the image is overexposed. Lower the exposure time and try again..
        /// </summary>
        public static string AutofocusWidgetView_OverExposureError => ResourceManager.GetString("AutofocusWidgetView_OverExposureError", Culture);
    }
}
