/*
 * Holds the objective function element that a nonlinear cost belongs to, leaving creation and
 * setup to subclasses.
 */
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme
{
    internal abstract class NonlinearCostObjectiveFunction
    {
        internal ObjectiveFunctionElement element;

        public abstract NonlinearCostObjectiveFunction New();

        public abstract void Initialize();

        protected NonlinearCostObjectiveFunction(ObjectiveFunctionElement element)
        {
            this.element = element;
        }

        public ObjectiveFunctionElement Element { get { return element; } }

        /// <summary>
        /// The element is assigned before the abstract Initialize runs, so overrides already see
        /// the new element.
        /// </summary>
        internal void Initialize(ObjectiveFunctionElement element)
        {
            this.element = element;
            Initialize();
        }

    }
}
