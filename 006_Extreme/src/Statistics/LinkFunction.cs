using System;
using Extreme.Mathematics;

namespace Extreme.Statistics
{
    /// <summary>
    /// Represents a strictly monotonic function that links the
    /// mean of a GLM to its linear predictors.
    /// </summary>
    public abstract class LinkFunction
    {
        /// <summary>
        /// Evaluates the function at a specified point.
        /// </summary>
        /// <param name="x">A scalar number.</param>
        /// <returns>
        /// The value of the link function at point <paramref name="x"/>.
        /// </returns>
        public abstract double ValueAt(double x);

        /// <summary>
        /// Evaluates the derivative of the function at a specified point.
        /// </summary>
        /// <param name="x">A scalar number.</param>
        /// <returns>
        /// The value of the derivative of the link funcion at point <paramref name="x"/>.
        /// </returns>
        public abstract double DerivativeAt(double x);

        /// <summary>
        /// Evaluates the second derivative of the function at a
        /// specified point in terms of the first derivative.
        /// </summary>
        /// <param name="x">A scalar number.</param>
        /// <param name="firstDerivative">The the first derivative of the
        /// function at point <paramref name="x"/>.</param>
        /// <returns>
        /// The value of the second derivative of the link funcion at point <paramref name="x"/>.
        /// </returns>
        public abstract double SecondDerivativeAt(double x, double firstDerivative);

        /// <summary>
        /// Evaluates the inverse of the link function.
        /// </summary>
        /// <param name="x">A value in the range of the link function.</param>
        /// <returns>
        /// The scalar number <c>X</c> such that <c>x = f(X)</c>, where <c>this == f</c>.
        /// </returns>
        public abstract double Inverse(double x);

        /// <summary>
        /// An identity link function, given as <c>l(x) = x</c>.
        /// </summary>
        public static readonly LinkFunction Identity = new IdentityLinkFunction();

        /// <summary>
        /// Identity link: value and inverse both return x, the derivative is always 1 and the
        /// second derivative always 0.
        /// </summary>
        private class IdentityLinkFunction : LinkFunction
        {
            public override Vector<double> MapInto(Vector<double> x, Vector<double> result)
            {
                // Returns a copy of x and never writes into result, so callers must use the
                // returned vector rather than expecting result to be filled.
                return x.Clone();
            }

            public override double ValueAt(double x)
            {
                return x;
            }

            public override double DerivativeAt(double x)
            {
                return 1.0;
            }

            public override double SecondDerivativeAt(double x, double firstDerivative)
            {
                return 0.0;
            }

            public override double Inverse(double x)
            {
                return x;
            }


            public override string ToString()
            {
                return "identity";
            }
        }

        /// <summary>
        /// A logarithmic link function, given as <c>l(x) = log(x)</c>.
        /// </summary>
        public static readonly LinkFunction Log = new LogarithmicLinkFunction();

        /// <summary>
        /// Log link. The domain is x &gt; 0: ValueAt gives NaN for negative x and negative infinity
        /// at 0.
        /// </summary>
        private class LogarithmicLinkFunction : LinkFunction
        {
            public override Vector<double> MapInto(Vector<double> x, Vector<double> result)
            {
                // Uses the vectorized logarithm in place of the element-by-element default in the
                // base class; it gives the same values as ValueAt.
                return Vector.LogInto(x, result);
            }

            public override double ValueAt(double x)
            {
                return Math.Log(x);
            }

            public override double DerivativeAt(double x)
            {
                return 1.0 / x;
            }

            public override double SecondDerivativeAt(double x, double firstDerivative)
            {
                // For l(x) = log x, l'' = -1/x² = -(l')², so the value passed in replaces a second
                // division. Example: x = 2 gives l' = 0.5 and l'' = -0.25.
                return -firstDerivative * firstDerivative;
            }

            public override double Inverse(double x)
            {
                return Math.Exp(x);
            }


            public override string ToString()
            {
                return "log";
            }
        }

        /// <summary>
        /// A logit link function, given as <c>l(x) = log(x / (1-x))</c>.
        /// </summary>
        public static readonly LinkFunction Logit = new LogitLinkFunction();

        /// <summary>
        /// Logit link on (0, 1). At x = 0 or x = 1 the value is infinite and the derivative divides
        /// by zero.
        /// </summary>
        private class LogitLinkFunction : LinkFunction
        {

            public override double ValueAt(double x)
            {
                return Math.Log(x / (1 - x));
            }

            public override double DerivativeAt(double x)
            {
                return 1 / (x * (1 - x));
            }

            public override double SecondDerivativeAt(double x, double firstDerivative)
            {
                // Uses l'' = (2x - 1)·(l')². Example: x = 0.25 gives l' = 1/0.1875 ≈ 5.333 and l''
                // = -0.5·28.44 ≈ -14.22.
                return (2 * x - 1) * firstDerivative * firstDerivative;
            }

            public override double Inverse(double x)
            {
                // This form returns 0 rather than NaN when Exp(-x) overflows for a large negative
                // x.
                return 1.0 / (1 + Math.Exp(-x));
            }


            public override string ToString()
            {
                return "logit";
            }
        }

        /// <summary>
        /// A probit link function, given as <c>l(x) = Φ(x)</c>, where <c>Φ</c>
        /// is the quantile function of the standard normal distribution.
        /// </summary>
        public static readonly LinkFunction Probit = new ProbitLinkFunction();

        /// <summary>
        /// Probit link. Each derivative recomputes the normal quantile of x, so x must lie in (0,
        /// 1).
        /// </summary>
        private class ProbitLinkFunction : LinkFunction
        {

            public override double ValueAt(double x)
            {
                return Distributions.NormalDistribution.Standard.InverseDistributionFunction(x);
            }

            public override double DerivativeAt(double x)
            {
                double p = Distributions.NormalDistribution.Standard.InverseDistributionFunction(x);
                // The derivative of the quantile function is 1/φ(Φ⁻¹(x)), where φ is the standard
                // normal density.
                return 1.0 / Distributions.NormalDistribution.Standard.ProbabilityDensityFunction(p);
            }

            public override double SecondDerivativeAt(double x, double firstDerivative)
            {
                double p = Distributions.NormalDistribution.Standard.InverseDistributionFunction(x);
                // Uses l'' = z·(l')², where z = Φ⁻¹(x). Example: x = 0.5 gives z = 0, so l'' = 0.
                return firstDerivative * firstDerivative * p;
            }

            public override double Inverse(double x)
            {
                return Distributions.NormalDistribution.Standard.DistributionFunction(x);
            }


            public override string ToString()
            {
                return "probit";
            }
        }

        /// <summary>
        /// A complementary log-log link function, given as
        /// <c>l(x) = ln(-ln(1-x))</c>.
        /// </summary>
        public static readonly LinkFunction ComplementaryLogLog = new ComplementaryLogLogLinkFunction();

        /// <summary>
        /// Complementary log-log link on (0, 1). Log(1 - x) is 0 at x = 0, so the derivative
        /// divides by zero there.
        /// </summary>
        private class ComplementaryLogLogLinkFunction : LinkFunction
        {

            public override double ValueAt(double x)
            {
                return Math.Log(-Math.Log(1 - x));
            }

            public override double DerivativeAt(double x)
            {
                // (x - 1)·ln(1 - x) equals -(1 - x)·ln(1 - x), which is positive for x in (0, 1),
                // so the derivative is positive there.
                return 1.0 / ((x - 1) * Math.Log(1 - x));
            }

            public override double SecondDerivativeAt(double x,
                double firstDerivative)
            {
                // Example: x = 1 - e⁻¹ ≈ 0.632 gives ln(1 - x) = -1, so the factor (1 + ln(1 - x))
                // is 0 and l'' = 0.
                return -firstDerivative * firstDerivative * (1 + Math.Log(1 - x));
            }

            public override double Inverse(double x)
            {
                return 1 - Math.Exp(-Math.Exp(x));
            }


            public override string ToString()
            {
                return "cloglog";
            }
        }

        /// <summary>
        /// An inverse link function, given as <c>l(x) = 1/x</c>.
        /// </summary>
        public static readonly LinkFunction Reciprocal = new ReciprocalLinkFunction();

        /// <summary>
        /// The class bound to ReciprocalSquared, named "inverse_squared", with l(x) = 1/x².
        /// </summary>
        private class ReciprocalSquaredLinkFunction : LinkFunction
        {

            public override double ValueAt(double x)
            {
                return 1.0 / (x * x);
            }

            public override double DerivativeAt(double x)
            {
                return -2.0 / (x * x * x);
            }

            public override double SecondDerivativeAt(double x, double firstDerivative)
            {
                // Uses l'' = 6/x⁴ = -3·l'/x. Example: x = 1 gives l' = -2 and l'' = 6.
                return -3.0 * firstDerivative / x;
            }

            public override double Inverse(double x)
            {
                // The mean is the positive root of 1/x.
                return 1.0 / Math.Sqrt(x);
            }


            public override string ToString()
            {
                return "inverse_squared";
            }
        }

        /// <summary>
        /// An inverse squared link function, given as
        /// <c>l(x) = 1/x²</c>.
        /// </summary>
        public static readonly LinkFunction ReciprocalSquared = new ReciprocalSquaredLinkFunction();

        /// <summary>
        /// The class bound to Reciprocal, named "inverse", with l(x) = 1/x. It is its own inverse.
        /// </summary>
        private class ReciprocalLinkFunction : LinkFunction
        {

            public override double ValueAt(double x)
            {
                return 1.0 / x;
            }

            public override double DerivativeAt(double x)
            {
                return -1.0 / (x * x);
            }

            public override double SecondDerivativeAt(double x, double firstDerivative)
            {
                // Uses l'' = 2/x³ = -2·l'/x. Example: x = 2 gives l' = -0.25 and l'' = 0.25.
                return -2.0 * firstDerivative / x;
            }

            public override double Inverse(double x)
            {
                return 1.0 / x;
            }


            public override string ToString()
            {
                return "inverse";
            }
        }

        /// <summary>
        /// Returns a power function with the specified exponent. If the
        /// exponent is 0, the function is the logarithm.
        /// </summary>
        public static LinkFunction Power(double exponent)
        {
            // Each call creates a new instance. Model families match a power link by its type and
            // its Power value, never by reference.
            return new PowerLink(exponent);
        }

        /// <summary>
        /// Internal so that model families can read the exponent through Power when checking
        /// compatibility.
        /// </summary>
        internal class PowerLink : LinkFunction
        {
            private double power;

            public PowerLink(double exponent)
            {
                this.power = exponent;
            }

            internal double Power
            {
                get
                {
                    return power;
                }
            }

            public override double ValueAt(double x)
            {
                // Exponent 0 is treated as the log link in all four methods, so ValueAt,
                // DerivativeAt, SecondDerivativeAt and Inverse agree with one another.
                if (power != 0)
                {
                    return Math.Pow(x, power);
                }
                else
                {
                    return Math.Log(x);
                }
            }

            public override double DerivativeAt(double x)
            {
                if (power != 0)
                {
                    return power * Math.Pow(x, power - 1);
                }
                else
                {
                    return 1 / x;
                }
            }

            public override double SecondDerivativeAt(double x,
                double firstDerivative)
            {
                if (power != 0)
                {
                    // l'' = p(p - 1)x^(p-2) = l'·(p - 1)/x. Example: p = 2, x = 3 gives l' = 6 and
                    // l'' = 2.
                    return firstDerivative * ((power - 1) / x);
                }
                else
                {
                    return -firstDerivative * firstDerivative;
                }
            }

            public override double Inverse(double x)
            {
                if (power != 0)
                {
                    // For a fractional 1/p and a negative x, Math.Pow returns NaN.
                    return Math.Pow(x, 1 / power);
                }
                else
                {
                    return Math.Exp(x);
                }
            }

            public override string ToString()
            {
                return string.Format("power({0})", power);
            }
        }

        /// <summary>
        /// A link function for log-complement models, given as
        /// <c>l(x) = ln(1-x)</c>.
        /// </summary>
        public static readonly LinkFunction LogComplement = new LogarithmicComplementLinkFunction();

        /// <summary>
        /// Log-complement link, defined for x &lt; 1.
        /// </summary>
        private class LogarithmicComplementLinkFunction : LinkFunction
        {

            public override double ValueAt(double x)
            {
                return Math.Log(1 - x);
            }

            public override double DerivativeAt(double x)
            {
                return -1 / (1 - x);
            }

            public override double SecondDerivativeAt(double x,
                double firstDerivative)
            {
                // Since l' = -1/(1 - x), squaring gives l'' = -1/(1 - x)² = -(l')².
                return -firstDerivative * firstDerivative;
            }

            public override double Inverse(double x)
            {
                return 1 - Math.Exp(x);
            }


            public override string ToString()
            {
                return "logc";
            }
        }

        /// <summary>
        /// A negative log-log link function, given as
        /// <c>l(x) = -ln(-ln(x))</c>.
        /// </summary>
        public static readonly LinkFunction NegativeLogLog = new NegativeLogLogLinkFunction();

        /// <summary>
        /// Negative log-log link on (0, 1). Log(x) is 0 at x = 1, so the derivative divides by zero
        /// there.
        /// </summary>
        private class NegativeLogLogLinkFunction : LinkFunction
        {
            public override double ValueAt(double x)
            {
                return -Math.Log(-Math.Log(x));
            }

            public override double DerivativeAt(double x)
            {
                return -1 / (x * Math.Log(x));
            }

            public override double SecondDerivativeAt(double x,
                double firstDerivative)
            {
                // Example: x = e⁻¹ ≈ 0.368 makes (1 + ln x) equal to 0, so l'' = 0 there.
                return firstDerivative * firstDerivative * (1 + Math.Log(x));
            }

            public override double Inverse(double x)
            {
                return Math.Exp(-Math.Exp(-x));
            }


            public override string ToString()
            {
                return "nloglog";
            }
        }
        /// <summary>
        /// A link function for negative binomial models, given as
        /// <c>l(x) = ln(x/(x+1/k))</c>.
        /// </summary>
        public static LinkFunction NegativeBinomial(int numberOfTrials)
        {
            // The argument is stored as k without a check; "nbinom(0)" reaches this point, and a k
            // of 0 makes 1.0 / k infinite.
            return new NegativeBinomialLink(numberOfTrials);
        }

        /// <summary>
        /// Internal so the negative binomial family can recognise this type. Any instance counts as
        /// compatible, whatever its k.
        /// </summary>
        internal class NegativeBinomialLink : LinkFunction
        {
            private int k;

            public NegativeBinomialLink(int m)
            {
                this.k = m;
            }

            public override double ValueAt(double x)
            {
                // 1.0 / this.k is a floating-point division, so a positive k gives a fractional
                // offset inside the log.
                return Math.Log(x / (x + 1.0 / this.k));
            }

            public override double DerivativeAt(double x)
            {
                return 1 / (x * (1 + this.k * x));
            }

            public override double SecondDerivativeAt(double x,
                double firstDerivative)
            {
                return -firstDerivative * firstDerivative * (1 + 2 * this.k * x);
            }

            public override double Inverse(double x)
            {
                return 1 / (this.k * (Math.Exp(-x) - 1));
            }


            public override string ToString()
            {
                // The name has no parentheses, so FromName cannot parse this text back into a
                // link.
                return string.Format("nbinom{0}", this.k);
            }
        }

        /// <summary>
        /// A link function, given as
        /// <c>l(x) = [x/(1-x)]ᵖ</c> for <c>p ≠ 0</c>,
        /// or <c>l(x) = ln(x/(1-x))</c> for <c>p = 0</c>.
        /// </summary>
        public static LinkFunction OddsPower(double exponent)
        {
            return new OddsPowerLinkFunction(exponent);
        }

        /// <summary>
        /// Odds-power link. For p ≠ 0 it computes the Box-Cox form ((odds)ᵖ - 1)/p of the odds,
        /// which tends to the log-odds as p approaches 0.
        /// </summary>
        private class OddsPowerLinkFunction : LinkFunction
        {
            private double power;

            public OddsPowerLinkFunction(double exponent)
            {
                this.power = exponent;
            }

            public override double ValueAt(double x)
            {
                // The odds x/(1 - x) are infinite at x = 1 and 0 at x = 0.
                double odds = x / (1 - x);
                if (this.power != 0)
                {
                    return (Math.Pow(odds, this.power) - 1) / this.power;
                }
                else
                {
                    return Math.Log(odds);
                }
            }

            public override double DerivativeAt(double x)
            {
                if (this.power != 0)
                {
                    return Math.Pow(x, this.power - 1) / Math.Pow(1 - x, this.power + 1);
                }
                else
                {
                    return 1 / (x * (1 - x));
                }
            }

            public override double SecondDerivativeAt(double x,
                double firstDerivative)
            {
                if (this.power != 0)
                {
                    return firstDerivative * ((this.power - 1) / x + (this.power + 1) / (1 - x));
                }
                else
                {
                    return firstDerivative * firstDerivative * (2 * x - 1);
                }
            }

            public override double Inverse(double x)
            {
                double odds;
                if (this.power != 0)
                {
                    // Inverts the Box-Cox form: odds = (1 + p·x)^(1/p). This is NaN when 1 + p·x <
                    // 0 and 1/p is fractional.
                    odds = Math.Pow(1 + this.power * x, 1 / this.power);
                }
                else
                {
                    odds = Math.Exp(x);
                }
                // Converts the odds back to a probability. Example: odds = 1 gives 0.5.
                return odds / (1 + odds);
            }


            public override string ToString()
            {
                return string.Format("odds_power({0})", this.power);
            }
        }

        /// <summary>
        /// Returns a link function according to the specified name:
        /// <list type="table">
        /// <item>
        /// <term>"identity", "id"</term>
        /// <description>The identity link function.</description>
        /// </item>
        /// <item>
        /// <term>"log"</term>
        /// <description>A logarithmic link function.</description>
        /// </item>
        /// <item>
        /// <term>"logit"</term>
        /// <description>A logit link function.</description>
        /// </item>
        /// <item>
        /// <term>"probit"</term>
        /// <description>A probit link function, given as the quantile function of the standard normal distribution.</description>
        /// </item>
        /// <item>
        /// <term>"cloglog"</term>
        /// <description>A complementary log-log link function.</description>
        /// </item>
        /// <item>
        /// <term>"inverse"</term>
        /// <description>The reciprocal function.</description>
        /// </item>
        /// <item>
        /// <term>"logc"</term>
        /// <description>A link function, given as <c>l(x) = ln(1-x)</c>.</description>
        /// </item>
        /// <item>
        /// <term>"nloglog"</term>
        /// <description>A negative log-log link function.</description>
        /// </item>
        /// <item>
        /// <term>"nbinom(k)", where <c>k</c> is any integer greater than 0</term>
        /// <description>A link function, given as <c>l(x) = ln(x/(x+1/k))</c>.</description>
        /// </item>
        /// <item>
        /// <term>
        /// "power(p)", 
        /// "odds_power(p)", where the number
        /// p is enclosed in parentheses. 
        /// </term>
        /// <description>
        /// A link function, given as
        /// <c>l(x) = [x/(1-x)]ᵖ</c> for <c>p ≠ 0</c>,
        /// or <c>l(x) = ln(x/(1-x))</c> for <c>p = 0</c>.
        /// </description>
        /// </item>
        /// </list>
        /// </summary>
        public static LinkFunction FromName(string name)
        {
            // Exact, case-sensitive match on the fixed names. A null name makes this switch fall
            // through, and the IndexOf call below then throws NullReferenceException.
            switch (name)
            {
                case "identity":
                case "id":
                    return LinkFunction.Identity;
                case "log":
                    return LinkFunction.Log;
                case "logit":
                    return LinkFunction.Logit;
                case "probit":
                    return LinkFunction.Probit;
                case "cloglog":
                    return LinkFunction.ComplementaryLogLog;
                case "inverse_squared":
                    return LinkFunction.ReciprocalSquared;
                case "inverse":
                    return LinkFunction.Reciprocal;
                case "logc":
                    return LinkFunction.LogComplement;
                case "nloglog":
                    return LinkFunction.NegativeLogLog;
            }
            // p > 0 requires at least one character before "(", so a name such as "(2)" goes
            // straight to the exception.
            int p = name.IndexOf('(');
            if (p > 0)
            {
                // Searches for ")" from "(" onward. Anything after the first ")" is ignored.
                int q = name.IndexOf(')', p);
                if (q > 0)
                {
                    // The text between the parentheses. Example: "power(0.5)" gives p_2 = "0.5"
                    // and name = "power".
                    string p_2 = name.Substring(p + 1, q - p - 1);
                    name = name.Substring(0, p);
                    switch (name)
                    {
                        case "nbinom":
                            int k;
                            // int.TryParse accepts 0 and negative values here.
                            if (int.TryParse(p_2, out k))
                            {
                                return LinkFunction.NegativeBinomial(k);
                            }
                            break;
                        case "power":
                            double ppower;
                            // double.TryParse without a culture uses the current culture, so "0.5"
                            // may fail to parse where the decimal separator is a comma.
                            if (double.TryParse(p_2, out ppower))
                            {
                                return LinkFunction.Power(ppower);
                            }
                            break;
                        case "odds_power":
                            double odds_power;
                            if (double.TryParse(p_2, out odds_power))
                            {
                                return LinkFunction.OddsPower(odds_power);
                            }
                            break;
                    }
                }
            }
            // Reached for any unknown name, a missing ")" or an argument that does not parse.
            throw new ArgumentException("name");
        }

        /// <summary>
        /// Applies the link function to each element of the specified
        /// vector.
        /// </summary>
        public virtual Vector<double> MapInto(Vector<double> x, Vector<double> result)
        {
            // Default element-wise map through ValueAt. Identity and Log override it.
            return x.MapInto(this.ValueAt, result);
        }
    }
}
