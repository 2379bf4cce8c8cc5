namespace GeneralXprActuatorsModule.Properties {
    /// <summary>
    ///   A strongly-typed resource class for the actuator pictures.
    /// </summary>
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;

        public static global::System.Resources.ResourceManager ResourceManager =>
            resourceMan ??= new global::System.Resources.ResourceManager("GeneralXprActuatorsModule.Properties.Resources", typeof(Resources).Assembly);

        public static global::System.Globalization.CultureInfo Culture { get; set; }

        public static System.Drawing.Bitmap XPR_20 => (System.Drawing.Bitmap)ResourceManager.GetObject("XPR_20", Culture);
        public static System.Drawing.Bitmap XPR_25 => (System.Drawing.Bitmap)ResourceManager.GetObject("XPR_25", Culture);
        public static System.Drawing.Bitmap XPR_33 => (System.Drawing.Bitmap)ResourceManager.GetObject("XPR_33", Culture);
        public static System.Drawing.Bitmap XPR_9_2P => (System.Drawing.Bitmap)ResourceManager.GetObject("XPR_9_2P", Culture);
        public static System.Drawing.Bitmap xpr_actuator => (System.Drawing.Bitmap)ResourceManager.GetObject("xpr_actuator", Culture);
    }
}
