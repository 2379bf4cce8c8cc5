namespace Extreme.Statistics
{
    /// <summary>A linear model whose fit is summarized by its coefficient of determination and analysis of variance.</summary>
    public interface ILinearModel
    {
        double RSquared { get; }
        double AdjustedRSquared { get; }
        AnovaTable AnovaTable { get; }
    }
}
