namespace GeneralXprActuatorsModule.Resources {
    /// <summary>
    ///   A strongly-typed resource class for the texts of the XPR widgets.
    /// </summary>
    public class Localization {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("GeneralXprActuatorsModule.Resources.Localization", typeof(Localization).Assembly);

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static string DefaultValue => ResourceManager.GetString("DefaultValue", Culture);
        public static string InputSystem_WaveformType_SquareWaveform => ResourceManager.GetString("InputSystem_WaveformType_SquareWaveform", Culture);
        public static string MenuItems_PopulateByDefaultValues => ResourceManager.GetString("MenuItems_PopulateByDefaultValues", Culture);
    }
}
