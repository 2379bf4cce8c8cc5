namespace Extreme.Mathematics
{
    /// <summary>
    /// Mathematical constants in double precision.
    /// </summary>
    public static class Constants
    {
        public const double E = 2.71828182845904523536;
        public const double Pi = 3.14159265358979323846;
        public const double PI = Pi;
        public const double TwoPi = 6.28318530717958647693;
        public const double PiOver2 = 1.57079632679489661923;
        public const double SqrtPi = 1.77245385090551602730;
        public const double Sqrt2 = 1.41421356237309504880;
        public const double Sqrt1Over2 = 0.70710678118654752440;
        public const double Sqrt2Pi = 2.50662827463100050242;
        public const double LogOf2 = 0.69314718055994530942;
    }
}
