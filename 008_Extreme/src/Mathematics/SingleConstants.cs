namespace Extreme.Mathematics
{
    /// <summary>
    /// Holds mathematical constants.
    /// </summary>
    public static class SingleConstants
    {
        #region Public constants

        /// <summary>
        /// The value of Euler's constant.
        /// </summary>
        public const float EulersConstant = 0.5772157f;
        /// <summary>
        /// The value of the Golden Ratio.
        /// </summary>
        public const float GoldenRatio = 1.618034f;
        /// <summary>
        /// The value of e.
        /// </summary>
        public const float E = 2.7182817f;
        /// <summary>
        /// The value of PI.
        /// </summary>
        public const float Pi = 3.1415927f;
        /// <summary>
        /// The value of 2*PI.
        /// </summary>
        public const float TwoPi = 6.2831855f;
        /// <summary>
        /// The value of PI/2.
        /// </summary>
        public const float PiOverTwo = 1.5707964f;
        /// <summary>
        /// The value of PI/4.
        /// </summary>
        public const float PiOverFour = 0.7853982f;
        /// <summary>
        /// The value of PI squared.
        /// </summary>
        public const float PiSquared = 9.869604f;
        /// <summary>
        /// The value of sqrt(PI).
        /// </summary>
        public const float SqrtPi = 1.7724539f;
        /// <summary>
        /// The value of 1/sqrt(PI).
        /// </summary>
        public const float OneOverSqrtPi = 0.5641896f;
        /// <summary>
        /// The value of sqrt(2*PI).
        /// </summary>
        public const float SqrtTwoPi = 2.5066283f;
        /// <summary>
        /// The value of 1/sqrt(2*PI).
        /// </summary>
        public const float OneOverSqrtTwoPi = 0.3989423f;
        /// <summary>
        /// The value of log(2*PI).
        /// </summary>
        public const float LogTwoPi = 1.837877f;
        /// <summary>
        /// The value of one degree in radian.
        /// </summary>
        public const float Degree = 0.017453292f;
        /// <summary>
        /// The Catalan constant.
        /// </summary>
        public const float Catalan = 0.9159656f;
        /// <summary>
        /// The Feigenbaum constant.
        /// </summary>
        public const float Feigenbaum = 4.6692014f;
        /// <summary>
        /// The value of the square root of 2.
        /// </summary>
        public const float Sqrt2 = 1.4142135f;
        /// <summary>
        /// The value of the square root of 3.
        /// </summary>
        public const float Sqrt3 = 1.7320508f;
        /// <summary>
        /// The value of the square root of 5.
        /// </summary>
        public const float Sqrt5 = 2.236068f;
        /// <summary>
        /// The value of the square root of 7.
        /// </summary>
        public const float Sqrt7 = 2.6457512f;
        /// <summary>
        /// The value of the square root of 17.
        /// </summary>
        public const float Sqrt17 = 4.1231055f;
        /// <summary>
        /// The value of the natural logarithm of 10.
        /// </summary>
        public const float Log10 = 2.3025851f;
        /// <summary>
        /// The value of the decadic logarithm of e.
        /// </summary>
        public const float Log10E = 0.4342945f;
        /// <summary>
        /// The value of the reciprocal natural logarithm of 10.
        /// </summary>
        public const float InvLog10 = 0.4342945f;
        /// <summary>
        /// The value of the natural logarithm of 2.
        /// </summary>
        public const float Log2 = 0.6931472f;
        /// <summary>
        /// The value of the natural logarithm of 3.
        /// </summary>
        public const float Log3 = 1.0986123f;
        /// <summary>
        /// The value of the natural logarithm of 17.
        /// </summary>
        public const float Log17 = 2.8332133f;

        #endregion
    }
}
