/*
 * Chooses which implementation of complex BLAS levels 1 to 3 and LAPACK the linear algebra code
 * calls, and converts vectors and matrices to the contiguous, column-major layout those routines
 * work on. On first use, Initialize runs under a lock: it verifies the license, tries to load a
 * native assembly for the current pointer size by reflection, creates instances of any types in it
 * that derive from the kernel base classes, builds the managed routines and fills the active
 * slots, preferring native ones. UseManaged, UseNative, UseCustom and the property setters then
 * swap those slots under the same lock, while the getters initialize lazily whenever a slot is
 * still null. The copy helpers and DoubleComplexDataBlock each pair a conversion step with a
 * write-back step that must run after the computation.
 */
using System;
using System.Security.Permissions;
using System.Reflection;
using System.Threading;
using Extreme;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra.Complex.BlasInterface;

namespace Extreme.Mathematics.LinearAlgebra.Complex
{
    /// <summary>
    /// Provides methods for selecting the underlying linear algebra
    /// implementation.
    /// </summary>
    /// <remarks>
    /// Use the methods in this class to specify the linear algebra
    /// implementation to use internally in the linear algebra computations.
    /// Routines in either native or managed code can be selected. If the
    /// native code interface fails to load, managed code is used instead.
    /// </remarks>
    public static class ComplexKernel
    {
        #region Fields
        /// <summary>
        /// Set only at the end of a successful Initialize, so an exception during initialization
        /// leaves it false and the next call retries from the start.
        /// </summary>
        private static bool initialized = false;
        private static bool useManaged = false;
        private static bool useSingleThreaded = false;

		// These interfaces will be used for basic complex linear algebra
        private static ComplexBlasLevel1 level1;
        /// <summary>
        /// The active slots that the public properties return and that every selection method
        /// overwrites.
        /// </summary>
        private static ComplexBlasLevel2 level2;
        private static ComplexBlasLevel3 level3;
        private static ComplexLapack lapack;

        // These interfaces are loaded dynamically
        private static Extreme.Mathematics.LinearAlgebra.Complex.BlasInterface.ComplexBlasLevel1 native1;
        /// <summary>
        /// These stay null unless a matching type is found in the native assembly; wherever a slot
        /// is null, the selection falls back to the matching managed field.
        /// </summary>
        private static Extreme.Mathematics.LinearAlgebra.Complex.BlasInterface.ComplexBlasLevel2 native2;
        private static Extreme.Mathematics.LinearAlgebra.Complex.BlasInterface.ComplexBlasLevel3 native3;
        private static ComplexLapack nativeLapack;

        // For managed (not external native) routines, we use our own
        private static ComplexBlasLevel1 managedLevel1;
        /// <summary>
        /// The managed fields are what UseManaged installs and what the native selection falls back
        /// to.
        /// </summary>
        private static ComplexBlasLevel2 managedLevel2;
        private static ComplexBlasLevel3 managedLevel3;
        private static ComplexLapack managedLapack;

        /// <summary>
        /// Guards initialization and every swap of the active slots, so a reader never sees a
        /// half-finished selection of levels.
        /// </summary>
        private static object lockObject = new object();
        #endregion

        #region Initialization
        /// <summary>
        /// Uses double-checked locking: the unlocked test skips the lock once initialized is true,
        /// and the second test inside the lock stops a thread that waited on the lock from
        /// initializing again.
        /// </summary>
        private static void Initialize()
        {
            // We do not want two to enter initialization
            if (initialized) { return; }
            Monitor.Enter(lockObject);
            try
            {
                if (initialized) { return; }

                // License must be verified before use
                License.Verify();

                // Check for outher kernel assemblies
                string strongNameX86 = String.Empty;
                string weakName = String.Empty;
                // The pointer size picks the 32-bit or 64-bit native assembly name.
                if (IntPtr.Size == 4)
                {
                    weakName = "Extreme.Native.x86.20";
                    strongNameX86 = "Extreme.Native.x86.20, Version=2.1.7017.0, Culture=neutral, PublicKeyToken=9e513770f58567b2";
                }
                else if (IntPtr.Size == 8)
                {
                    strongNameX86 = "Extreme.Native.x64.20";
                    weakName = "Extreme.Native.x64.20, Version=2.1.7017.0, Culture=neutral, PublicKeyToken=9e513770f58567b2";
                }
                // Loading is attempted first with strongNameX86 and, only if that throws, with
                // weakName; if both fail the exception is swallowed, the assembly stays null, and
                // only managed routines are used.
                Assembly externalNativeAssembly = null;

                try
                {
                    externalNativeAssembly = Assembly.Load(strongNameX86);
                }
                catch (Exception)
                {
                    try
                    {
                        externalNativeAssembly = Assembly.Load(weakName);
                    }
                    catch (Exception) { }
                }

                if (externalNativeAssembly != null)
                {
                    // Because of the else-if chain, each type fills at most one slot, and if
                    // several types derive from the same base, the one enumerated last wins.
                    foreach (Type t in externalNativeAssembly.GetTypes())
                    {
                        if (t.IsSubclassOf(typeof(ComplexBlasLevel1)))
                        {
                            // A matched type needs a public parameterless constructor; otherwise
                            // GetConstructor returns null, Invoke fails, and the exception leaves
                            // Initialize with initialized still false while the finally block
                            // releases the lock.
                            native1 = (ComplexBlasLevel1)t.GetConstructor(Type.EmptyTypes).Invoke(null);
                        }
                        else if (t.IsSubclassOf(typeof(ComplexBlasLevel2)))
                        {
                            native2 = (ComplexBlasLevel2)t.GetConstructor(Type.EmptyTypes).Invoke(null);
                        }
                        else if (t.IsSubclassOf(typeof(ComplexBlasLevel3)))
                        {
                            native3 = (ComplexBlasLevel3)t.GetConstructor(Type.EmptyTypes).Invoke(null);
                        }
                        else if (t.IsSubclassOf(typeof(ComplexLapack)))
                        {
                            nativeLapack = (ComplexLapack)t.GetConstructor(Type.EmptyTypes).Invoke(null);
                        }
                    }
                }

                // Create managed routines
                managedLevel1 = new ManagedComplexBlasLevel1();
                // Level 2 is built on the level 1 instance, so managedLevel1 must be created
                // first.
                managedLevel2 = new ManagedComplexBlasLevel2(managedLevel1);

                // Same fallback rule as UseNative: take the native instance when one was found,
                // otherwise the managed field.
                level1 = native1 == null ? managedLevel1 : native1;
                level2 = native2 == null ? managedLevel2 : native2;
                level3 = native3 == null ? managedLevel3 : native3;
                lapack = nativeLapack == null ? managedLapack : nativeLapack;

                initialized = true;
            }
            finally { Monitor.Exit(lockObject); }
        }
        #endregion

		#region Methods
		/// <summary>
		/// Selects managed .NET code routines for linear algebra.
		/// </summary>
		public static void UseManaged()
		{
            // Initializing first fills the managed fields this method copies, and it also stops a
            // later lazy Initialize from overwriting the selection.
            if (!initialized) { Initialize(); }
            Monitor.Enter(lockObject);
            try
            {
                useManaged = true;

                level1 = managedLevel1;
                level2 = managedLevel2;
                level3 = managedLevel3;
                lapack = managedLapack;
            }
            finally { Monitor.Exit(lockObject); }
		}
		
		/// <summary>
		/// Selects native code routines for linear algebra.
		/// </summary>
		public static void UseNative()
		{
            if (!initialized) { Initialize(); }

            Monitor.Enter(lockObject);
            try
            {
                useManaged = false;
                
                // When no native assembly was loaded, this gives the same result as UseManaged.
                level1 = native1 == null ? managedLevel1 : native1;
                level2 = native2 == null ? managedLevel2 : native2;
                level3 = native3 == null ? managedLevel3 : native3;
                lapack = nativeLapack == null ? managedLapack : nativeLapack;
            }
            finally { Monitor.Exit(lockObject); }
        }

        /// <summary>
        /// Selects the interfaces to use for Level 1, 2, and 3 BLAS.
        /// </summary>
        /// <remarks>
        /// This method can be used to select custom linear algebra routines
        /// for all or some of the BLAS levels. <see cref="ComplexBlasLevel1"/>,
        /// <see cref="ComplexBlasLevel2"/> or <see cref="ComplexBlasLevel3"/>
        /// can be inherited and the virtual methods overridden.
        /// </remarks>
        /// <param name="level1">An instance of <see cref="ComplexBlasLevel1"/>
        /// to be used for level 1 routines.</param>
        /// <param name="level2">An instance of <see cref="ComplexBlasLevel2"/>
        /// to be used for level 2 routines.</param>
        /// <param name="level3">An instance of <see cref="ComplexBlasLevel3"/>
        /// to be used for level 3 routines.</param>
        public static void UseCustom(
            ComplexBlasLevel1 level1,
            ComplexBlasLevel2 level2,
            ComplexBlasLevel3 level3)
        {
            // Initialization must come first, because Initialize assigns every slot and would
            // otherwise replace the custom instances on the first property read. The lapack slot
            // is left as it was.
            if (!initialized) { Initialize(); }
            // Only allow one thread in at a time, since these methods
            // may be used to change the kernel while in use.
            Monitor.Enter(lockObject);
            try
            {
                ComplexKernel.level1 = level1;
                ComplexKernel.level2 = level2;
                ComplexKernel.level3 = level3;
            }
            finally
            {
                Monitor.Exit(lockObject);
            }
        }
		#endregion
		
        #region Properties
        /// <summary>
        /// Gets the implementation of the BLAS level 1 routines.
        /// </summary>
        public static ComplexBlasLevel1 Level1
        {
            get
            {
                // A null slot triggers lazy initialization; once initialized is true, Initialize
                // returns at once.
                if (level1 == null) { Initialize(); }
                return level1;
            }
            set
            {
                Monitor.Enter(lockObject);
                try
                {
                    // A value assigned while the slot is still null, before initialization, is
                    // discarded, so reading the property first makes the assignment take effect.
                    if (level1 != null)
                    {
                        level1 = value;
                    }
                }
                finally
                {
                    Monitor.Exit(lockObject);
                }
            }
        }
        /// <summary>
        /// Gets the implementation of the BLAS level 2 routines.
        /// </summary>
        public static ComplexBlasLevel2 Level2
        {
            get
            {
                if (level2 == null) { Initialize(); }
                return level2;
            }
            set
            {
                Monitor.Enter(lockObject);
                try
                {
                    if (level2 != null)
                    {
                        level2 = value;
                    }
                }
                finally
                {
                    Monitor.Exit(lockObject);
                }
            }
        }
        /// <summary>
        /// Gets the implementation of the BLAS level 3 routines.
        /// </summary>
        public static ComplexBlasLevel3 Level3
        {
            get
            {
                if (level3 == null) { Initialize(); }
                return level3;
            }
            set
            {
                Monitor.Enter(lockObject);
                try
                {
                    if (level3 != null)
                    {
                        level3 = value;
                    }
                }
                finally
                {
                    Monitor.Exit(lockObject);
                }
            }
        }

        public static ComplexLapack Lapack
        {
            get
            {
                if (lapack == null) { Initialize(); }
                return lapack;
            }
            set
            {
                Monitor.Enter(lockObject);
                try
                {
                    // Unlike the three level setters, this one replaces the slot even when it is
                    // null.
                    lapack = value;
                }
                finally
                {
                    Monitor.Exit(lockObject);
                }
            }
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Returns an array that holds the vector's elements contiguously from the returned offset
        /// on. For a general vector with stride 1, this is the vector's own backing array, so
        /// writes to it change the vector directly. Otherwise it is a fresh copy with offset 0.
        /// </summary>
        internal static DoubleComplex[] CopyToContiguousStorage(ComplexVector v, out int offset)
        {
            ComplexGeneralVector gv = v as ComplexGeneralVector;
            
            if (null != gv)
            {
                DoubleComplex[] result;
                if (gv.stride == 1)
                {
                    offset = gv.offset;
                    result = gv.data;
                }
                else
                {
                    // Gathers the strided elements. For example, offset 2, stride 3 and length 3
                    // copy data[2], data[5] and data[8] into result[0..2].
                    result = new DoubleComplex[gv.length];
                    offset = 0;
                    int dataIndex = gv.offset;
                    for (int i = 0; i < gv.length; i++)
                    {
                        result[i] = gv.data[dataIndex];
                        dataIndex += gv.stride;
                    }
                }
                return result;
            }
            else
            {
                offset = 0;
                // Vectors that are not general vectors are copied element by element through the
                // indexer.
                DoubleComplex[] result = new DoubleComplex[v.length];
                for (int i = 0; i < v.length; i++)
                {
                    result[i] = v[i];
                }
                return result;
            }
        }

        /// <summary>
        /// Write-back step paired with CopyToContiguousStorage, meant to run after the routine has
        /// changed the array that method returned.
        /// </summary>
        internal static void CopyFromContiguousStorage(DoubleComplex[] data, ComplexVector v)
        {
            ComplexGeneralVector gv = v as ComplexGeneralVector;
            if (null != gv)
            {
                // The same array means the stride-1 case, where results were already written in
                // place; copying would be redundant.
                if (data == gv.data)
                {
                    // Nothing to do
                }
                else
                {
                    // Scatters the contiguous values back with the vector's own offset and stride,
                    // the reverse of the gather.
                    int dataIndex = gv.offset;
                    for (int i = 0; i < gv.length; i++)
                    {
                        gv.data[dataIndex] = data[i];
                        dataIndex += gv.stride;
                    }
                }
            }
            else
            {
                // For other vector types, each element goes back through the indexer.
                for (int i = 0; i < v.length; i++)
                {
                    v[i] = data[i];
                }
            }
        }
        #endregion

        /// <summary>
        /// Presents a general matrix as a column-major block: Data, Offset and Stride, the distance
        /// between column starts. For row-major matrices, Restore must be called on the same matrix
        /// after the computation to return the values to their original layout.
        /// </summary>
        internal struct DoubleComplexDataBlock
        {
            public DoubleComplex[] Data;
            public int Offset;
            public int Stride;

            public DoubleComplexDataBlock(ComplexGeneralMatrix m)
            {
                // Column-major storage is used directly, so routines write into the matrix itself.
                if (m.ElementOrder == MatrixElementOrder.ColumnMajor)
                {
                    Data = m.data;
                    Offset = m.offset;
                    Stride = m.stride;
                }
                else 
                {
                    // A square row-major matrix is transposed in place, so the same array and
                    // stride read as column-major data; Restore transposes it back.
                    if (m.rowCount == m.columnCount)
                    {
                        Data = m.data;
                        Offset = m.offset;
                        Stride = m.stride;

                        TransposeSquare(m);
                    }
                    else
                    {
                        // A non-square row-major matrix is packed into a new array, column after
                        // column, with stride rowCount. For example, a 2×3 matrix with offset 0
                        // and stride 3 gives Data = a00, a10, a01, a11, a02, a12.
                        Offset = 0;
                        Stride = m.rowCount;
                        Data = new DoubleComplex[m.rowCount * m.columnCount];
                        int index = 0;
                        int columnIndex = m.offset;
                        for (int j = 0; j < m.columnCount; j++)
                        {
                            int rowIndex = columnIndex;
                            for (int i = 0; i < m.rowCount; i++)
                            {
                                // Row-major element (i, j) is at offset + i*stride + j, so
                                // rowIndex steps by stride down column j.
                                Data[index++] = m.data[rowIndex];
                                rowIndex += m.stride;
                            }
                            columnIndex++;
                        }
                    }
                }
            }

            public void Restore(ComplexGeneralMatrix m)
            {
                if (m.ElementOrder == MatrixElementOrder.ColumnMajor)
                {
                    // Nothing would need to be done, since values are updated
                    // directly in contiuous memory
                }
                else
                {
                    if (m.rowCount == m.columnCount)
                    {
                        // Transposing a second time undoes the transpose made in the constructor.
                        TransposeSquare(m);
                    }
                    else
                    {
                        int index = 0;
                        for (int j = 0; j < m.columnCount; j++)
                        {
                            for (int i = 0; i < m.rowCount; i++)
                            {
                                // Reads Data in the same column-by-column order the constructor
                                // wrote it, placing each value at the row-major position offset +
                                // i*stride + j.
                                m.data[m.offset + i * m.stride + j] = Data[index++];
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Swaps each element above the diagonal with its mirror below it. The loop bounds use
            /// columnCount for both dimensions, so this holds only for square matrices.
            /// </summary>
            private static void TransposeSquare(ComplexGeneralMatrix m)
            {
                // index starts at element (0,1) and index2 at element (1,0). Within row j, ji
                // moves right by 1 while ij moves down by stride.
                int index = m.offset + 1;
                int index2 = m.offset + m.stride;
                DoubleComplex tmp;
                for (int j = 0; j < m.columnCount - 1; j++)
                {
                    int ji = index;
                    int ij = index2;
                    for (int i = j + 1; i < m.columnCount; i++)
                    {
                        tmp = m.data[ji];
                        m.data[ji] = m.data[ij];
                        m.data[ij] = tmp;
                        ji++;
                        ij += m.stride;
                    }
                    // Both cursors advance by 1 + stride to the next diagonal position. For a 3×3
                    // matrix with offset 0 and stride 3, step j = 0 swaps 1↔3 and 2↔6, then step j
                    // = 1 swaps 5↔7.
                    index += 1 + m.stride;
                    index2 += 1 + m.stride;
                }
            }
        }
    }
}
