namespace GeneralModuleCore.Dtos
{
    public static class FloatExtensions
    {
        /// <summary>
        /// The value limited to the range [minimum, maximum].
        /// </summary>
        public static float Clamp(this float value, float minimum, float maximum)
        {
            return value < minimum ? minimum : value > maximum ? maximum : value;
        }
    }
}
