namespace Extreme.Statistics.TimeSeriesAnalysis
{
    /// <summary>A model of a time series.</summary>
    public interface ITimeSeriesModel
    {
        /// <summary>The number of estimated quantities beyond the parameters, added to the parameter count of the
        /// information criteria.</summary>
        int DegreesOfFreedomAdjustment { get; }
    }
}
