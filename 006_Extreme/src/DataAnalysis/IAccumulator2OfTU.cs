namespace Extreme.DataAnalysis
{
    /// <summary>
    /// Running aggregate over pairs of values of one type <typeparamref name="T"/>, giving a value of type <typeparamref name="U"/>.
    /// </summary>
    public interface IAccumulator2<T, U> : IAccumulator2<T, T, U>
    {
    }
}
