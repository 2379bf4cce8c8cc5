/*
 * Represents a closed range of doubles as a value type and supports interval arithmetic with
 * scalars and with other intervals, implicit conversion to and from Interval<double>, formatting
 * and equality. Scalar multiplication and division swap the bounds when the factor is negative, so
 * an ordered interval stays ordered. Adding two intervals adds matching bounds, while subtracting
 * pairs opposite bounds. Each operator forwards to the named static method with the same operands.
 */
using System;
namespace Extreme.Mathematics
{
	[Serializable]
	public struct Interval {
		private double lowerBound;
		private double upperBound;
		/// <summary>
		/// Bounds are stored as given, with no ordering check. A reversed pair gives a negative
		/// Width, and Contains then returns false for every value.
		/// </summary>
		public Interval(double lowerBound, double upperBound)
		{
			this.lowerBound = lowerBound;
			this.upperBound = upperBound;
		}
		public double LowerBound
		{
			get
			{
				return this.lowerBound;
			}
		}
		public double UpperBound
		{
			get
			{
				return this.upperBound;
			}
		}
		/// <summary>
		/// Both conversions copy LowerBound and UpperBound into the other type.
		/// </summary>
		public static implicit operator Interval(Interval<double> interval)
		{
			return new Interval(interval.LowerBound, interval.UpperBound);
		}
		public static implicit operator Interval<double>(Interval interval)
		{
			return new Interval<double>(interval.LowerBound, interval.UpperBound);
		}
		public double Width
		{
			get
			{
				return this.upperBound - this.lowerBound;
			}
		}
		public double Center {
			get
			{
				// Each bound is halved before adding so the sum cannot overflow to infinity for
				// bounds near double.MaxValue; [2, 6] gives 3 + 1 = 4.
				return 0.5 * this.upperBound + 0.5 * this.lowerBound;
			}
		}
		public bool Contains(double value)
		{
			// Both endpoints are included. A NaN value fails both comparisons and is never
			// contained.
			return this.lowerBound <= value && value <= this.upperBound;
		}
		public static Interval Multiply(double factor, Interval interval)
		{
			// A zero factor returns the default struct, whose fields are both zero, so the result
			// is [0, 0]. A negative factor swaps the bounds: -2 * [1, 3] gives [-6, -2].
			if (factor == 0 )
			{
				return new Interval();
			}
			else if (factor == 1 )
			{
				return interval;
			}
			else if (factor > 0 )
			{
				return new Interval(factor * interval.lowerBound, factor * interval.upperBound);
			}
			else
			{
				return new Interval(factor * interval.upperBound, factor * interval.lowerBound);
			}
		}
		/// <summary>
		/// Same branches as the other overload, with the operands in reverse order.
		/// </summary>
		public static Interval Multiply(Interval interval, double factor)
		{
			if (factor == 0 )
			{
				return new Interval();
			}
			else if (factor == 1 )
			{
				return interval;
			}
			else if (factor > 0 )
			{
				return new Interval(factor * interval.lowerBound, factor * interval.upperBound);
			}
			else
			{
				return new Interval(factor * interval.upperBound, factor * interval.lowerBound);
			}
		}
		public static Interval Divide(Interval interval, double factor)
		{
			// A zero factor reaches the last branch, where IEEE division yields infinities, or NaN
			// for a zero bound. A negative factor swaps the bounds: [2, 6] / -2 gives [-3, -1].
			if (factor == 1 )
			{
				return interval;
			}
			else if (factor < 0 )
			{
				return new Interval(interval.upperBound / factor, interval.lowerBound / factor);
			}
			else
			{
				return new Interval(interval.lowerBound / factor, interval.upperBound / factor);
			}
		}
		public static Interval Add(Interval interval1, Interval interval2)
		{
			return new Interval(interval1.lowerBound + interval2.lowerBound, interval1.upperBound + interval2.upperBound);
		}
		public static Interval Add(Interval interval, double shift)
		{
			return new Interval(interval.lowerBound + shift, interval.upperBound + shift);
		}
		public static Interval Add(double shift, Interval interval )
		{
			return new Interval(interval.lowerBound + shift, interval.upperBound + shift);
		}
		public static Interval Subtract
		(Interval interval1, Interval interval2 )
		{
			// The lowest difference takes the other interval's upper bound, so [5, 9] - [1, 2]
			// gives [3, 8].
			return new Interval(interval1.lowerBound - interval2.upperBound, interval1.upperBound - interval2.lowerBound);
		}
		public static Interval Subtract(Interval interval, double shift)
		{
			return new Interval(interval.lowerBound - shift, interval.upperBound - shift);
		}
		public static Interval Subtract(double shift, Interval interval )
		{
			// Negating the interval swaps its bounds: 10 - [1, 4] gives [6, 9].
			return new Interval(-interval.upperBound + shift, -interval.lowerBound + shift);
		}
		public static Interval operator * (double factor, Interval interval)
		{
			return Interval.Multiply(factor, interval);
		}
		public static Interval operator *(Interval interval, double factor)
		{
			return Interval.Multiply(interval, factor);
		}
		public static Interval operator /(Interval interval, double factor)
		{
			return Interval.Divide(interval, factor);
		}
		public static Interval operator + (Interval interval1, Interval interval2)
		{
			return Interval.Add(interval1, interval2);
		}
		public static Interval operator + (Interval interval, double shift)
		{
			return Interval.Add(interval, shift);
		}
		public static Interval operator + (double shift, Interval interval)
		{
			return Interval.Add(shift, interval);
		}
		public static Interval operator - (Interval interval1, Interval interval2)
		{
			return Interval.Subtract(interval1, interval2);
		}
		public static Interval operator - (Interval interval, double shift)
		{
			return Interval.Subtract(interval, shift);
		}
		public static Interval operator - (double shift, Interval interval)
		{
			return Interval.Subtract(shift, interval);
		}
		public override string ToString()
		{
			// The format receives lower bound, upper bound and width as arguments {0}, {1} and
			// {2}, so custom formats may also show {2}.
			return ToString("{0} - {1}", System.Globalization.CultureInfo.CurrentCulture);
		}
		public string ToString(string format)
		{
			return ToString(format, System.Globalization.CultureInfo.CurrentCulture);
		}
		public string ToString(string format, IFormatProvider provider)
		{
			return string.Format( provider, format, this.LowerBound, this.UpperBound, this.Width);
		}
		public override int GetHashCode()
		{
			// Equal intervals get equal hashes, but [a, b] and [b, a] always collide.
			return this.lowerBound.GetHashCode() ^ this.upperBound.GetHashCode();
		}
		public override bool Equals(object obj)
		{
			// Only a boxed Interval can match, so an Interval<double> compares unequal. Because
			// the bounds are compared with != and ==, an interval with a NaN bound is not equal to
			// itself.
			if (!(obj is Interval))
			{
				return false;
			}
			Interval interval = (Interval)obj;
			if (interval.lowerBound != this.lowerBound) {
				return false;
			}
			return interval.upperBound == this.upperBound;
		}
		/// <summary>
		/// Uses the same field comparisons as Equals, so both agree.
		/// </summary>
		public static bool operator ==(Interval interval1, Interval interval2)
		{
			return interval1.lowerBound == interval2.lowerBound
				&& interval1.upperBound == interval2.upperBound;
		}
		public static bool operator != (Interval interval1, Interval interval2)
		{
			return interval1.lowerBound != interval2.lowerBound || interval1.upperBound != interval2.upperBound;
		}
	}
}
