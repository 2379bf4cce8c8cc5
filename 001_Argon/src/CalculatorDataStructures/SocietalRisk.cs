/*
 * Defines two straight lines on log-log axes, from 1 to 1000 people, for the negligible and
 * intolerable societal risk limits, and evaluates them for a given number of people.
 */
using System;

namespace Argon.CalculatorDataStructures
{
    // ------------------------------------------------------------------------
    // This class provides the negligible and intolerable societal risk
    // limit lines for a given number of people.
    // ------------------------------------------------------------------------
    public class SocietalRisk
    {
        #region Public Variables

        public const double NegligibleStartX = 1;
        public const double NegligibleEndX = 1000;
        public const double NegligibleStartY = 0.000031623;  // 1E-4.5
        public const double NegligibleEndY = 0.000000001;  // 1E-9
        public const double IntolerableStartX = 1;
        public const double IntolerableEndX = 1000;
        public const double IntolerableStartY = 0.0031623;  // 1E-3.5
        public const double IntolerableEndY = 0.0000001;  // 1E-7
        public const double GroupRiskMinY = 0.000000001;  // 1E-9

        /// <summary>
        /// Slopes in log-log space: the negligible line falls from about 10^-4.5 to 10^-9 over
        /// three decades, giving -1.5. The intolerable line falls from about 10^-3.5 to 10^-7,
        /// giving about -1.17.
        /// </summary>
        public static double NegligibleM = (Math.Log10(NegligibleEndY) - Math.Log10(NegligibleStartY)) /
                                           (Math.Log10(NegligibleEndX) - Math.Log10(NegligibleStartX));

        public static double IntolerableM = (Math.Log10(IntolerableEndY) - Math.Log10(IntolerableStartY)) /
                                            (Math.Log10(IntolerableEndX) - Math.Log10(IntolerableStartX));

        /// <summary>
        /// The intercepts are the logs of the start values, because both lines start at 1 person,
        /// where log10 is 0.
        /// </summary>
        public static double NegligibleB = (Math.Log10(NegligibleStartY));

        public static double IntolerableB = (Math.Log10(IntolerableStartY));
        #endregion

        #region Constructor and Initialisers

        public SocietalRisk()
        {
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Evaluates 10^(log10(n)·M + B); for example n = 10 gives about 10^(-1.5 - 4.5) = 1e-6. An
        /// n of 0 returns 0 instead of taking log10 of zero, and n is not limited to the 1–1000
        /// range.
        /// </summary>
        public static double GetNegligibleValueForN(double n)
        {
            double ans = 0;

            if (n != 0)
            {
                ans = Math.Pow(10.0, ((Math.Log10(n) * NegligibleM) + NegligibleB));
            }

            return ans;
        }

        /// <summary>
        /// Same for the intolerable line; for example n = 10 gives about 10^(-1.17 - 3.5) ≈ 2.2e-5.
        /// </summary>
        public static double GetIntolerableValueForN(double n)
        {
            double ans = 0;

            if (n != 0)
            {
                ans = Math.Pow(10.0, Math.Log10(n) * IntolerableM + IntolerableB);
            }

            return ans;
        }

        #endregion
    }
}
