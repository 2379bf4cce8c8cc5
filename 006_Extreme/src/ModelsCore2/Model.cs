using System;
using System.Threading.Tasks;

namespace Extreme.DataAnalysis.Models
{
    /// <summary>Base class of the models that are fitted to a <see cref="ModelInput"/>.</summary>
    public abstract class Model
    {
        protected Model(ModelInput specification, ModelStatus status)
        {
            Data = specification;
            Status = status;
        }

        public ModelInput Data { get; }
        public ModelStatus Status { get; protected set; }
        public bool Fitted => Status != ModelStatus.Empty;

        /// <summary>Throws when the model has not been fitted yet.</summary>
        internal void SG()
        {
            if (!Fitted) throw new InvalidOperationException("The model has not been fitted.");
        }

        public void Fit() => Fit(new ParallelOptions());

        public void Fit(ParallelOptions parallelOptions)
        {
            FitCore(Data, parallelOptions);
            Status = ModelStatus.Fitted;
        }

        protected abstract void FitCore(ModelInput input, ParallelOptions parallelOptions);
    }
}
