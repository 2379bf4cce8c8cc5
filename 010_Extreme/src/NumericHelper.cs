namespace Extreme {
    using System;

    /// <summary>
    /// Sign, rounding and machine constant helpers.
    /// </summary>
    internal static class NumericHelper {
        /// <summary>
        /// Returns the magnitude of the first argument with the sign of the second.
        /// </summary>
        public static double Sign(double magnitude, double sign) {
            magnitude = Math.Abs(magnitude);
            // Written as !(sign >= 0) so that a NaN sign yields the negative magnitude. A sign of
            // -0.0 compares equal to zero and keeps the result positive.
            if (!(sign >= 0d))
                return -magnitude;
            return magnitude;
        }

        /// <summary>
        /// Returns the magnitude of the first argument with the sign of the second.
        /// </summary>
        public static int Sign(int magnitude, int sign) {
            // Math.Abs throws OverflowException for int.MinValue.
            magnitude = Math.Abs(magnitude);
            if (sign < 0)
                return -magnitude;
            return magnitude;
        }

        /// <summary>
        /// Rounds to the nearest integer, with halves rounded away from zero.
        /// </summary>
        public static int NearestInt(double value) {
            // Halves move away from zero: 2.5 gives 3 and -2.5 gives -3. The cast then truncates
            // toward zero.
            if (value >= 0d)
                return (int)(value + 0.5);
            return (int)(value - 0.5);
        }

        /// <summary>
        /// Truncates towards zero.
        /// </summary>
        public static double Truncate(double value) {
            // Floor for non-negative values and Ceiling for negative ones: 2.7 gives 2 and -2.7
            // gives -2.
            if (value >= 0d)
                return Math.Floor(value);
            return Math.Ceiling(value);
        }

        /// <summary>
        /// Returns double precision machine constants.
        /// </summary>
        public static double DoubleMachineParameter(int n) {
            // Only arguments 1 through 5 are valid. Any other value throws
            // ArgumentOutOfRangeException.
            switch (n) {
                case 1:
                    return 2.225073858507202e-308;
                case 2:
                    return 1.797693134862315e+308;
                case 3:
                    return 1.110223024625157e-16;
                case 4:
                    return 2.220446049250313e-16;
                case 5:
                    return 0.3010299956639812;
                default:
                    throw new ArgumentOutOfRangeException("n");
            }
        }

        /// <summary>
        /// Returns the magnitude of the first argument with the sign of the second.
        /// </summary>
        public static float Sign(float magnitude, float sign) {
            magnitude = Math.Abs(magnitude);
            if (!(sign >= 0f))
                return -magnitude;
            return magnitude;
        }

        /// <summary>
        /// Rounds to the nearest integer, with halves rounded away from zero.
        /// </summary>
        public static int NearestInt(float value) {
            // The float is widened to double before adding 0.5, so the rounding happens in double
            // precision.
            if (value >= 0f)
                return (int)(value + 0.5);
            return (int)(value - 0.5);
        }

        /// <summary>
        /// Truncates towards zero.
        /// </summary>
        public static float Truncate(float value) {
            if (value >= 0f)
                return (float)Math.Floor(value);
            return (float)Math.Ceiling(value);
        }

        /// <summary>
        /// Returns single precision machine constants.
        /// </summary>
        public static float SingleMachineParameter(int n) {
            // Only arguments 1 through 5 are valid, matching the double version's range.
            switch (n) {
                case 1:
                    return 1.1754945e-38f;
                case 2:
                    return float.MaxValue;
                case 3:
                    return 5.9604645e-08f;
                case 4:
                    return 1.1920929e-07f;
                case 5:
                    return 0.30102998f;
                default:
                    throw new ArgumentOutOfRangeException("n");
            }
        }

        /// <summary>
        /// Returns integer machine constants.
        /// </summary>
        public static int IntegerMachineParameter(int n) {
            // Only arguments 1 through 16 are valid. Any other value throws.
            switch (n) {
                case 1:
                    return 5;
                case 2:
                    return 6;
                case 3:
                    return 7;
                case 4:
                    return 6;
                case 5:
                    return 32;
                case 6:
                    return 4;
                case 7:
                    return 2;
                case 8:
                    return 31;
                case 9:
                    return int.MaxValue;
                case 10:
                    return 2;
                case 11:
                    return 24;
                case 12:
                    return -125;
                case 13:
                    return 128;
                case 14:
                    return 53;
                case 15:
                    return -1021;
                case 16:
                    return 1024;
                default:
                    throw new ArgumentOutOfRangeException("n");
            }
        }

        /// <summary>
        /// Moves leading spaces to the end of the string.
        /// </summary>
        public static string LeftJustify(string value) {
            int count = 0;
            // Only the space character counts, not tabs or other whitespace. The length is
            // preserved, so "  ab" becomes "ab  ". An empty or space-free string is returned
            // unchanged, and null throws.
            while (count < value.Length && value[count] == ' ')
                count++;
            if (count == 0)
                return value;
            return value.Substring(count) + new string(' ', count);
        }

        /// <summary>
        /// Moves trailing spaces to the start of the string.
        /// </summary>
        public static string RightJustify(string value) {
            int length = value.Length;
            // "ab  " becomes "  ab". A string of only spaces comes back unchanged in content.
            while (length > 0 && value[length - 1] == ' ')
                length--;
            if (length == value.Length)
                return value;
            return new string(' ', value.Length - length) + value.Substring(0, length);
        }
    }
}
