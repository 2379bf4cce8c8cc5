/*
 * Time units from None (0) through Year (11), ordered by increasing span.
 */
namespace Extreme.DataAnalysis;
public enum DateTimeUnit
{
	None,
	Microsecond,
	Millisecond,
	Second,
	Minute,
	Hour,
	Day,
	Week,
	Month,
	Quarter,
	Semester,
	Year
}
