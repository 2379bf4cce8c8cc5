using Extreme.Mathematics;
using Extreme.Collections;
using Extreme.Mathematics.Curves; 

namespace Extreme.Mathematics
{
    /// <summary>
    /// Implemented by objects that can be summarized to strings.
    /// </summary>
    public interface ISummarizable
    {
        string Summarize();

        string Summarize(SummaryOptions options);
    }
}
