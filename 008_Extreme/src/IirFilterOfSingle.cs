/*
 * Applies a recursive digital filter to float vectors in transposed direct form. The constructors
 * normalize the coefficients so that denominator[0] is 1, and they size the state array to the
 * longer coefficient list. Each public Process overload first zeroes or loads that state, then
 * runs ProcessCore. ProcessCore picks an unrolled first-order loop, an unrolled second-order loop
 * or a general loop, depending on the numerator length. Each path writes its final delay values
 * back into the state array, where the State property exposes them for a later ProcessWithState
 * call.
 */
using System.Collections.Generic;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme
{
    // Performs a digital filtering operation on a Vector using a digital IIR method.
    // The output is computed, point by point, by combining 
    // the input values (and their recent history) with past output values (and their 
    // recent history).  The calculations follow this equation:
    //
    // a[0]y[n] = b[0]x[n] + b[1]x[n-1] + ... + b[k]x[n-k]
    //                     - a[1]y[n-1] - ... - a[k]y[n-k]
    class IirFilterOfSingle
    {
        /// <summary>
        /// Feedback coefficients; after construction denominator[0] is 1, and filtering reads only
        /// the entries from index 1 upward.
        /// </summary>
        float[] denominator;
        float[] numerator;
        /// <summary>
        /// Delay line with one slot per coefficient; state[0] holds the partial sum added to the
        /// next output.
        /// </summary>
        float[] state;
        int length;

        /// <summary>
        /// With a denominator of 1 followed by zeros, every feedback term vanishes, so the output
        /// depends only on current and past inputs.
        /// </summary>
        public IirFilterOfSingle(Vector<float> vector)
        {
            length = vector.Length;
            state = new float[length];
            denominator = new float[length];
            denominator[0] = 1;
            numerator = vector.ToArray();
        }

        public IirFilterOfSingle(Vector<float> vector1, Vector<float> vector2)
        {
            length = System.Math.Max(vector2.Length, vector1.Length);
            state = new float[length];
            // Both are copied, padded with zeros to a common length and scaled so that
            // denominator[0] is 1.
            denominator = new float[length];
            numerator = new float[length];
            // For example, vector1 = [4] and vector2 = [2, 1] give length 2, denominator [1, 0.5]
            // and numerator [2, 0], so the first-order path is taken.
            var a0 = vector2[0];
            for (int i = 0; i < vector2.Length; i++)
                denominator[i] = vector2[i] / a0;
            for (int i = 0; i < vector1.Length; i++)
                numerator[i] = vector1[i] / a0;
        }

        /// <summary>
        /// Unrolled path for two coefficients: each output is b0 times the input plus the carried
        /// w0, and w0 is then rebuilt from that same input and output for the next sample.
        /// </summary>
        DenseVector<float> ProcessFirstOrder(Vector<float> input, DenseVector<float> result)
        {
            var r = result.Storage;
            var a1 = denominator[1];
            var b0 = numerator[0];
            var b1 = numerator[1];
            var w0 = state[0];
            var w1 = state[1];

            // With b0 = b1 = 0.5 and a1 = 0, inputs 1, 1 give outputs 0.5 then 1.0, because w0
            // becomes 0.5 after the first sample.
            for (int n = 0; n < input.Length; n++)
            {
                var w00 = input[n];
                var output = b0 * w00 + w0;
                r[n] = (float)output;
                w0 = b1 * w00 + w1 - a1 * output;
            }

            state[0] = w0;
            state[1] = w1;
            return result;
        }

        /// <summary>
        /// Same scheme for three coefficients, carrying two partial sums, w0 and w1, between
        /// samples.
        /// </summary>
        DenseVector<float> ProcessSecondOrder(Vector<float> input, DenseVector<float> result)
        {
            var r = result.Storage;
            var a1 = denominator[1];
            var a2 = denominator[2];
            var b0 = numerator[0];
            var b1 = numerator[1];
            var b2 = numerator[2];
            var w0 = state[0];
            var w1 = state[1];
            var w2 = state[2];

            for (int n = 0; n < input.Length; n++)
            {
                var w00 = input[n];
                var output = b0 * w00 + w0;
                r[n] = (float)output;
                // w0 reads w1 before the next line overwrites it, so each partial sum uses the
                // previous sample's value.
                w0 = b1 * w00 + w1 - a1 * output;
                w1 = b2 * w00 + w2 - a2 * output;
            }

            state[0] = w0;
            state[1] = w1;
            state[2] = w2;
            return result;
        }
        
        /// <summary>
        /// Writes straight into the dense storage of result; numerator.Length equals the state
        /// length set by the constructor, so it selects the loop for this filter order.
        /// </summary>
        DenseVector<float> ProcessCore(Vector<float> input, Vector<float> result)
        {
            var r = result.AsDenseVector();

            if (numerator.Length == 2)
                return ProcessFirstOrder(input, r);

            if(numerator.Length == 3)
                return ProcessSecondOrder(input, r);

            var b0 = numerator[0];
            for (int n = 0; n < input.Length; n++)
            {
                var tmp = input[n];
                var val = b0*tmp + state[0];
                r[n] = (float)val;
                
                // Ascending i reads state[i] before that slot is overwritten, so each update uses
                // the previous sample's value.
                for (int i = 1; i < denominator.Length; i++)
                    state[i - 1] = numerator[i] * tmp + state[i] - denominator[i] * val;
            }

            return r;
        }

        public Vector<float> ProcessWithState(Vector<float> input, Vector<float> initialState)
        {
            return Process(input, initialState, null);
        }

        public Vector<float> Process(Vector<float> input)
        {
            return Process(input, null);
        }

        /// <summary>
        /// Copies initialState into the delay line before filtering, so output continues from a
        /// saved state; when result is null, a vector of the input length is allocated.
        /// </summary>
        public Vector<float> Process(Vector<float> input, Vector<float> initialState, Vector<float> result)
        {
            if (result == null)
                result = Vector.Create<float>(input.Length);

            initialState.CopyTo(state);

            return ProcessCore(input, result);
        }

        /// <summary>
        /// Because the state is zeroed here, each call is independent of earlier calls.
        /// </summary>
        public Vector<float> Process(Vector<float> input, Vector<float> result)
        {
            if (result == null)
                result = Vector.Create<float>(input.Length);

            // Initialize the previous inputs and outputs to zero
            System.Array.Clear(state, 0, state.Length);

            return ProcessCore(input, result);
        }

        /// <summary>
        /// Delay values left by the last call, suitable to pass back as initialState.
        /// </summary>
        public Vector<float> State
        {
            get { return (Vector<float>)state; }
        }
    }
}
