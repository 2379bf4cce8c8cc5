/*
 * Float kernels that combine the columns of a matrix X with a coefficient vector ak and accumulate
 * the result into Y. The NAxpy overloads build a weighted sum of the first batchSize columns,
 * which gives vectorLength entries. The BAxpy overloads take one dot product per column, which
 * gives batchSize entries. Every method first calls NaiveRoutines.Init on Y with beta and then
 * adds to Y in a loop, so the loop builds on whatever Init leaves there. The overloads differ only
 * in whether ak and Y are ArraySlice or Array1D, and in whether an alpha scale is passed.
 */
using Extreme.Collections;

namespace Extreme
{
   internal static class CpuDevice_Float
   {
      #region NAxpy

      /// <summary>
      /// Y needs room for vectorLength entries and ak for batchSize entries, and X needs batchSize
      /// columns of vectorLength values each. Example: vectorLength 2, batchSize 3, alpha 2 and ak
      /// [1, 2, 3] add 2·c0 + 4·c1 + 6·c2 to the two entries of Y, where cn is column n of X.
      /// </summary>
      public static void NAxpy(int vectorLength, int batchSize, float alpha,
                               Array2D<float> X, ArraySlice<float> ak,
                               float beta, ArraySlice<float> Y)
      {
         // Initialize the result vectors
         NaiveRoutines.Init(vectorLength, beta, Y);

         // Multiply-add
         for (int n = 0; n < batchSize; n++)
         {
            // alpha and ak[n] are folded into one float weight per column, so alpha is multiplied
            // once per column and not once per element.
            NaiveRoutines.Axpy(vectorLength, Y, alpha * ak[n],
                               X.Column(n));
         }
      }

      /// <summary>
      /// Same computation as the overload above, with ak given as an Array1D.
      /// </summary>
      public static void NAxpy(int vectorLength, int batchSize, float alpha,
                               Array2D<float> X, Array1D<float> ak,
                               float beta, ArraySlice<float> Y)
      {
         // Initialize the result vectors
         NaiveRoutines.Init(vectorLength, beta, Y);

         // Multiply-add
         for (int n = 0; n < batchSize; n++)
         {
            NaiveRoutines.Axpy(vectorLength, Y, alpha * ak[n],
                               X.Column(n));
         }
      }

      /// <summary>
      /// With Y as an Array1D, the accumulation uses the raw-array form of Axpy.
      /// </summary>
      public static void NAxpy(int vectorLength, int batchSize, float alpha,
                               Array2D<float> X, ArraySlice<float> ak,
                               float beta, Array1D<float> Y)
      {
         // Initialize the result vectors
         NaiveRoutines.Init(vectorLength, beta, Y);

         // Multiply-add
         for (int n = 0; n < batchSize; n++)
         {
            Array1D<float> col = X.Column(n);
            // Both vectors are passed as their backing arrays plus Offset, so writes go into
            // Y.Values from Y.Offset and reads start at the column's own Offset.
            NaiveRoutines.Axpy(vectorLength, Y.Values, Y.Offset,
                               alpha * ak[n], col.Values, col.Offset);
         }
      }

      /// <summary>
      /// Same as the previous overload, with ak also given as an Array1D.
      /// </summary>
      public static void NAxpy(int vectorLength, int batchSize, float alpha,
                               Array2D<float> X, Array1D<float> ak,
                               float beta, Array1D<float> Y)
      {
         // Initialize the result vectors
         NaiveRoutines.Init(vectorLength, beta, Y);

         // Multiply-add
         for (int n = 0; n < batchSize; n++)
         {
            Array1D<float> col = X.Column(n);
            NaiveRoutines.Axpy(vectorLength, Y.Values, Y.Offset,
                               alpha * ak[n], col.Values, col.Offset);
         }
      }

      /// <summary>
      /// Without alpha, each column's weight is ak[n] alone, which matches the alpha overloads with
      /// alpha equal to 1.
      /// </summary>
      public static void NAxpy(int vectorLength, int batchSize, Array2D<float> X,
                               ArraySlice<float> ak, float beta, ArraySlice<float> Y)
      {
         // Initialize the result vectors
         NaiveRoutines.Init(vectorLength, beta, Y);

         // Multiply-add
         for (int n = 0; n < batchSize; n++)
         {
            // When batchSize is 0 the loop adds nothing, so Y holds only what Init left.
            NaiveRoutines.Axpy(vectorLength, Y, ak[n], X.Column(n));
         }
      }

      public static void NAxpy(int vectorLength, int batchSize, Array2D<float> X,
                               Array1D<float> ak, float beta, ArraySlice<float> Y)
      {
         // Initialize the result vectors
         NaiveRoutines.Init(vectorLength, beta, Y);

         // Multiply-add
         for (int n = 0; n < batchSize; n++)
         {
            NaiveRoutines.Axpy(vectorLength, Y, ak[n], X.Column(n));
         }
      }

      public static void NAxpy(int vectorLength, int batchSize, Array2D<float> X,
                               ArraySlice<float> ak, float beta, Array1D<float> Y)
      {
         // Initialize the result vectors
         NaiveRoutines.Init(vectorLength, beta, Y);

         // Multiply-add
         for (int n = 0; n < batchSize; n++)
         {
            Array1D<float> col = X.Column(n);
            // Same raw-array accumulation as the alpha form, with ak[n] as the whole weight.
            NaiveRoutines.Axpy(vectorLength, Y.Values, Y.Offset, ak[n],
                               col.Values, col.Offset);
         }
      }

      public static void NAxpy(int vectorLength, int batchSize, Array2D<float> X,
                               Array1D<float> ak, float beta, Array1D<float> Y)
      {
         // Initialize the result vectors
         NaiveRoutines.Init(vectorLength, beta, Y);

         // Multiply-add
         for (int n = 0; n < batchSize; n++)
         {
            Array1D<float> col = X.Column(n);
            NaiveRoutines.Axpy(vectorLength, Y.Values, Y.Offset, ak[n],
                               col.Values, col.Offset);
         }
      }

      #endregion

      #region BAxpy

      /// <summary>
      /// Here the lengths swap roles: Y must hold batchSize entries and ak vectorLength entries,
      /// while X still needs batchSize columns of vectorLength values. Example: vectorLength 2,
      /// batchSize 3, alpha 2 and ak [1, 1] add 2·(c0[0] + c0[1]) to Y[0], and likewise for Y[1]
      /// and Y[2].
      /// </summary>
      public static void BAxpy(int vectorLength, int batchSize, float alpha,
                               Array2D<float> X, ArraySlice<float> ak,
                               float beta, ArraySlice<float> Y)
      {
         // Initialize the result vectors
         NaiveRoutines.Init(batchSize, beta, Y);

         // Multiply-add
         for (int n = 0; n < batchSize; n++)
         {
            // Y[n] depends only on column n, so each entry is updated once and the loop order does
            // not change the result.
            Y[n] += alpha * NaiveRoutines.Dot(vectorLength,
                                              X.Column(n), ak);
         }
      }

      /// <summary>
      /// Same as the overload above, with ak given as an Array1D.
      /// </summary>
      public static void BAxpy(int vectorLength, int batchSize, float alpha,
                               Array2D<float> X, Array1D<float> ak,
                               float beta, ArraySlice<float> Y)
      {
         // Initialize the result vectors
         NaiveRoutines.Init(batchSize, beta, Y);

         // Multiply-add
         for (int n = 0; n < batchSize; n++)
         {
            Y[n] += alpha * NaiveRoutines.Dot(vectorLength,
                                              X.Column(n), ak);
         }
      }

      /// <summary>
      /// Here an Array1D Y is written through its indexer, unlike the Array1D overloads of NAxpy,
      /// which pass Values and Offset.
      /// </summary>
      public static void BAxpy(int vectorLength, int batchSize, float alpha,
                               Array2D<float> X, ArraySlice<float> ak,
                               float beta, Array1D<float> Y)
      {
         // Initialize the result vectors
         NaiveRoutines.Init(batchSize, beta, Y);

         // Multiply-add
         for (int n = 0; n < batchSize; n++)
         {
            Y[n] += alpha * NaiveRoutines.Dot(vectorLength,
                                              X.Column(n), ak);
         }
      }

      public static void BAxpy(int vectorLength, int batchSize, float alpha,
                               Array2D<float> X, Array1D<float> ak,
                               float beta, Array1D<float> Y)
      {
         // Initialize the result vectors
         NaiveRoutines.Init(batchSize, beta, Y);

         // Multiply-add
         for (int n = 0; n < batchSize; n++)
         {
            Y[n] += alpha * NaiveRoutines.Dot(vectorLength,
                                              X.Column(n), ak);
         }
      }

      /// <summary>
      /// Without alpha, each Y[n] receives the plain dot product of column n with ak.
      /// </summary>
      public static void BAxpy(int vectorLength, int batchSize, Array2D<float> X,
                               ArraySlice<float> ak, float beta, ArraySlice<float> Y)
      {
         // Initialize the result vectors
         NaiveRoutines.Init(batchSize, beta, Y);

         // Multiply-add
         for (int n = 0; n < batchSize; n++)
         {
            // Init has to run first because this line adds to Y[n]; without it, the sums would
            // build on whatever Y held before the call.
            Y[n] += NaiveRoutines.Dot(vectorLength, X.Column(n), ak);
         }
      }

      /// <summary>
      /// Same as the overload above, with ak given as an Array1D.
      /// </summary>
      public static void BAxpy(int vectorLength, int batchSize,
                               Array2D<float> X, Array1D<float> ak,
                               float beta, ArraySlice<float> Y)
      {
         // Initialize the result vectors
         NaiveRoutines.Init(batchSize, beta, Y);

         // Multiply-add
         for (int n = 0; n < batchSize; n++)
         {
            Y[n] += NaiveRoutines.Dot(vectorLength, X.Column(n), ak);
         }
      }

      /// <summary>
      /// Y given as an Array1D, still indexed by n.
      /// </summary>
      public static void BAxpy(int vectorLength, int batchSize, Array2D<float> X,
                               ArraySlice<float> ak, float beta, Array1D<float> Y)
      {
         // Initialize the result vectors
         NaiveRoutines.Init(batchSize, beta, Y);

         // Multiply-add
         for (int n = 0; n < batchSize; n++)
         {
            Y[n] += NaiveRoutines.Dot(vectorLength, X.Column(n), ak);
         }
      }

      public static void BAxpy(int vectorLength, int batchSize, Array2D<float> X,
                               Array1D<float> ak, float beta, Array1D<float> Y)
      {
         // Initialize the result vectors
         NaiveRoutines.Init(batchSize, beta, Y);

         // Multiply-add
         for (int n = 0; n < batchSize; n++)
         {
            // The loop covers the first batchSize entries of Y, the same range Init was given.
            Y[n] += NaiveRoutines.Dot(vectorLength, X.Column(n), ak);
         }
      }

      #endregion
   }
}
