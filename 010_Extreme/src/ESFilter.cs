/*
 * Filters a signal sample by sample in transposed direct form: each output is a[0] times the input
 * plus the first state value, and each state is then refreshed from the next state, the input
 * scaled by a and the output scaled by b. The state array x persists between calls. Apply zeroes
 * it first, ApplyWithInitialConditions loads it from the caller, and InitialConditions exposes it
 * afterwards.
 */
using Extreme.Mathematics;

namespace Extreme
{
    internal class ESFilter
    {
        private double[] b, a, x;
        private int filterSize;

        /// <summary>
        /// newB becomes the a coefficients and b becomes 1 followed by zeros, so the output
        /// feedback terms vanish and each output depends only on inputs.
        /// </summary>
        public ESFilter(Vector<double> newB)
        {
            filterSize = newB.Length;
            x = new double[filterSize];
            b = new double[filterSize];
            b[0] = 1;
            a = newB.ToArray();
        }

        public ESFilter(Vector<double> newA, Vector<double> newB)
        {
            // The state is sized for the longer of the two coefficient vectors.
            filterSize = System.Math.Max(newB.Length, newA.Length);
            x = new double[filterSize];
            b = newB.AsDenseVector().Storage.Values;
            a = newA.AsDenseVector().Storage.Values;
        }

        private Vector<double> Filter2(Vector<double> inputData, Mathematics.LinearAlgebra.DenseVector<double> result)
        {
            var resultStorage = result.Storage;

            double bVal1 = b[1];
            double aVal0 = a[0], aVal1 = a[1];
            // The state is held in locals during the loop. Only x[0] changes, and both values are
            // written back so a later call continues from here.
            double xVal0 = x[0], xVal1 = x[1];
            for (int sample = 0; sample < inputData.Length; sample++)
            {
                double xnew = inputData[sample];
                double val = (aVal0) * xnew + xVal0;
                resultStorage[sample] = val;
                // With a = [1, 0.5], b = [1, -0.5], zero state and inputs 1 then 0, the outputs
                // are 1 then 1, and x[0] becomes 0.5 + 0.5 = 1, then 0.5.
                xVal0 = (aVal1) * xnew + xVal1 - bVal1 * val;
            }
            x[0] = xVal0; x[1] = xVal1;
            return result;
        }

        private Vector<double> Filter3(Vector<double> inputData, Mathematics.LinearAlgebra.DenseVector<double> output)
        {
            var osVectorStorage = output.Storage;

            double b1 = b[1], b2 = b[2];
            double a0 = a[0], a1 = a[1], a2 = a[2];
            double x0 = x[0], x1 = x[1], x2 = x[2];
            for (int sample = 0; sample < inputData.Length; sample++)
            {
                double xnew = inputData[sample];
                double val = a0 * xnew + x0;
                osVectorStorage[sample] = val;
                x0 = a1 * xnew + x1 - b1 * val;
                // x2 is never updated, so the last state keeps its starting value.
                x1 = a2 * xnew + x2 - b2 * val;
            }
            x[0] = x0; x[1] = x1; x[2] = x2;
            return output; 
        }
        
        private Vector<double> Filter(Vector<double> inputData, Vector<double> outputData)
        {
            var osVector = outputData.AsDenseVector();

            // The coefficient count selects an unrolled loop for two or three taps; other lengths
            // take the general loop, which updates x directly.
            switch (a.Length)
            {
                case 2:
                    return Filter2(inputData, osVector);
                case 3:
                    return Filter3(inputData, osVector);
                default:
                    double aVal0 = a[0];
                    for (int sample = 0; sample < inputData.Length; sample++)
                    {
                        double xnew = inputData[sample];
                        double val = aVal0 * xnew + x[0];
                        osVector[sample] = val;

                        for (int stage = 1; stage < b.Length; stage++)
                        {
                            // Stages run upward, so x[stage] is read before this sample overwrites
                            // it.
                            x[stage - 1] = a[stage] * xnew + x[stage] - b[stage] * val;
                        }
                    }

                    return osVector;
            }
        }

        public Vector<double> ApplyWithInitialConditions(Vector<double> inputData, Vector<double> initialConditions)
        {
            return ApplyWithInitialConditions(inputData, initialConditions, null);
        }

        public Vector<double> Apply(Vector<double> inputData)
        {
            return Apply(inputData, null);
        }

        public Vector<double> ApplyWithInitialConditions(Vector<double> inputData, Vector<double> initialConditions, Vector<double> outputData)
        {
            if (outputData == null)
            {
                outputData = Vector.Create<double>(inputData.Length);
            }
            // The caller's values replace whatever state earlier calls left.
            initialConditions.CopyTo(x);
            return Filter(inputData, outputData);
        }

        public Vector<double> Apply(Vector<double> inputData, Vector<double> outputData)
        {
            if (outputData == null)
            {
                outputData = Vector.Create<double>(inputData.Length);
            }
            // Zeroing the state keeps earlier input from affecting this call.
            System.Array.Clear(x, 0, x.Length);
            return Filter(inputData, outputData);
        }

        public Vector<double> InitialConditions
        {
            get { return x; }
        }
    }
}
