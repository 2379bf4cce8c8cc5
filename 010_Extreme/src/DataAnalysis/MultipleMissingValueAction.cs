/*
 * Multi-series policies; Default equals DiscardListwise, and Fail (3) and Ignore (4) differ
 * numerically from MissingValueAction.
 */
namespace Extreme.DataAnalysis;
public enum MultipleMissingValueAction
{
	Default = 0,
	DiscardListwise = 0,
	DiscardPairwise,
	DiscardMinimal,
	Fail,
	Ignore
}
