/*
 * Text summary, either with default options or with given SummaryOptions.
 */
namespace Extreme.Mathematics;
public interface ISummarizable
{
	string Summarize();

	string Summarize(SummaryOptions options);
}
