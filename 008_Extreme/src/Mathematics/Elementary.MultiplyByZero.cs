namespace Extreme.Mathematics
{
    public static partial class Elementary
    {
        /// <summary>Returns 0·x: a signed zero for a finite x, NaN for NaN or an infinity.</summary>
        internal static float MultiplyByZero(float x) { return x * 0f; }
    }
}
