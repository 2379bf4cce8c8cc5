/*
 * Four join kinds, Outer (0) through Right (3), taken by the IIndex join methods.
 */
namespace Extreme.DataAnalysis;
public enum JoinType
{
	Outer,
	Inner,
	Left,
	Right
}
