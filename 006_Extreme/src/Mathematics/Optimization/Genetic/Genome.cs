namespace Extreme.Mathematics.Optimization.Genetic
{
    /// <summary>A value of a genetic search together with its fitness.</summary>
    public class Genome<T>
    {
        public Genome(T value, double fitness)
        {
            Value = value;
            Fitness = fitness;
        }

        public T Value { get; private set; }

        public double Fitness { get; private set; }

        public override string ToString() { return Value + " (" + Fitness + ")"; }
    }
}
