using System;
using System.Reflection;

namespace Extreme.Mathematics.LinearAlgebra
{
  /// <summary>
  /// Manages the kernel for linear algebra.
  /// </summary>
  /// <remarks>
  /// <para>
  /// This class exposes the interface that provides access to the 
  /// basic linear algebra kernel. In order of appearance in the library, these are:
  /// <list type="number">
  /// <item><description>Vector and matrix operations.</description></item>
  /// <item><description>Linear algebra methods (forward and backsubstitution, 
  /// matrix decompositions).</description></item>
  /// <item><description>Methods for solving eigenvalue problems.</description></item>
  /// </list>
  /// </para>
  /// <para>
  /// To these three groups we add the operations for sparse matrices:
  /// <list type="number">
  /// <item><description>Sparse vector and matrix operations.</description></item>
  /// <item><description>Linear algebra methods using 
  /// direct and iterative solvers for sparse matrices.</description></item>
  /// </list>
  /// </para>
  /// <para>
  /// For maximum flexibility and performance, 
  /// different methods are used internally for each of these groups.
  /// </para>
  /// <para>
  /// The library consists of two assemblies. 
  /// The main assembly encapsulates a number of linear algebra algorithms implemented 
  /// in managed code only, and an interface to a "native" kernel that actually 
  /// performs the numerically intensive computations.
  /// When the kernel is not available, the assembly runs all calculations in
  /// managed code.
  /// Another assembly, named <b>Extreme.Native.x86.20</b> or <b>Extreme.Native.x64.20</b>,
  /// provides a high-performance native kernel that has been carefully designed
  /// to take advantage of the architecture of modern computers.
  /// </para>
  /// <para>
  /// The library includes one general-purpose "native" kernel 
  /// that provides much better performance than the managed code algorithms
  /// in the main library assembly.
  /// </para>
  /// <para>
  /// This class allows you to control which algorithm to use by
  /// setting or resetting the instances of the <see cref="BlasLevel1"/>, 
  /// <see cref="BlasLevel2"/>, <see cref="BlasLevel3"/>, <see cref="Lapack"/>,
  /// and <see cref="Sparse.BlasInterface.SparseBlas"/> classes.
  /// </para>
  /// <para>
  /// The kernel is implemented as three classes that implement the methods of 
  /// the BLAS interface, one class that implements the methods of the LAPACK
  /// interface, and one class for the methods in the "sparse" interface.
  /// </para>
  /// </remarks>
  public static class Kernel
  {
    private static object lockObject = new object();
    private static bool initialized;
    private static bool useManaged;
    private static bool useSingleThreaded;
    private static bool optimizeForSpeed;
    private static BlasInterface.BlasLevel1 level1;
    private static BlasInterface.BlasLevel2 level2;
    private static BlasInterface.BlasLevel3 level3;
    private static LapackInterface.Lapack lapack;
    private static BlasInterface.BlasLevel1 native1;
    private static BlasInterface.BlasLevel2 native2;
    private static BlasInterface.BlasLevel3 native3;
    private static LapackInterface.Lapack nativeLapack;
    private static Sparse.BlasInterface.SparseBlas sparse;
    private static Sparse.BlasInterface.SparseBlas nativeSparse;
    private static BlasInterface.BlasLevel1 managedLevel1;
    private static BlasInterface.BlasLevel2 managedLevel2;
    private static BlasInterface.BlasLevel3 managedLevel3;
    private static LapackInterface.Lapack managedLapack;

    #region Initialization

    /// <summary>
    /// Loads the native kernel and builds the managed fallbacks exactly once. It uses
    /// double-checked locking: the unlocked test keeps repeat calls cheap, and the test inside the
    /// lock stops a second thread from loading the kernel twice.
    /// </summary>
    private static void Initialize()
    {
      // Initialization is done only the first time, so
      // subsequent calls are cheap.
      if (initialized) return;
      // Lock the initialization code so the native libraries are not
      // initialized more than once.
      lock (lockObject)
      {
        // Check if some other thread has completed initialization while 
        // we were waiting here.
        if (initialized) return;

        // Verify that a valid license exists. If not, an exception is thrown.
        License.Verify();

        // Both names start empty, so on a process whose pointer size is neither 4 nor 8 bytes both
        // loads fail and only managed code is used.
        string x86AssemblyName = string.Empty;
        string x64AssemblyName = string.Empty;
        if (IntPtr.Size == 4)
        {
          x64AssemblyName = "Extreme.Native.x86.20";
          x86AssemblyName
            = "Extreme.Native.x86.20, Version=2.1.7017.0, Culture=neutral, PublicKeyToken=9e513770f58567b2";
        }
        else if (IntPtr.Size == 8)
        {
          x86AssemblyName = "Extreme.Native.x64.20";
          x64AssemblyName
            = "Extreme.Native.x64.20, Version=2.1.7017.0, Culture=neutral, PublicKeyToken=9e513770f58567b2";
        }
        // Find the native assembly.
        Assembly kernelAssembly = null;
        // Every load failure is swallowed, so a missing or unloadable native assembly is never an
        // error; it only leaves the native fields null.
        try
        {
          kernelAssembly
            = System.Reflection.Assembly.Load(x86AssemblyName);
        }
        catch (Exception)
        {
          try
          {
            kernelAssembly
              = System.Reflection.Assembly.Load(x64AssemblyName);
          }
          catch (Exception)
          {
          }
        }
        // See if any result was obtained.
        if (kernelAssembly != null)
        {
          // Now get the types of the implementation classes.
          // They won't necessarily have the same name, but 
          // must implement the appropriate interface.
          foreach (Type implementationType in kernelAssembly.GetTypes())
          {
            if (implementationType.IsSubclassOf(typeof(BlasInterface.BlasLevel1)))
            {
              // Each implementation class must have a public parameterless constructor, or
              // GetConstructor returns null and the Invoke call throws. If several types derive
              // from the same base, the last one enumerated wins.
              native1 = (BlasInterface.BlasLevel1)
                implementationType.GetConstructor(Type.EmptyTypes).Invoke(null);
            }
            else if (implementationType.IsSubclassOf(typeof(BlasInterface.BlasLevel2)))
            {
              native2 = (BlasInterface.BlasLevel2)
                implementationType.GetConstructor(Type.EmptyTypes).Invoke(null);
            }
            else if (implementationType.IsSubclassOf(typeof(BlasInterface.BlasLevel3)))
            {
              native3 = (BlasInterface.BlasLevel3)
                implementationType.GetConstructor(Type.EmptyTypes).Invoke(null);
            }
            else if (implementationType.IsSubclassOf(typeof(LapackInterface.Lapack)))
            {
              nativeLapack = (LapackInterface.Lapack)
                implementationType.GetConstructor(Type.EmptyTypes).Invoke(null);
            }
            else if (implementationType.IsSubclassOf(typeof(Sparse.BlasInterface.SparseBlas)))
            {
              nativeSparse = (Sparse.BlasInterface.SparseBlas)
                implementationType.GetConstructor(Type.EmptyTypes).Invoke(null);
            }
          }
        }
        // The managed implementation, always available
        managedLevel1 = new BlasInterface.ManagedBlasLevel1(native1);
        // The managed implementations are built after the native scan because they take the native
        // instances, which may be null, as collaborators.
        managedLevel2 = new BlasInterface.ManagedBlasLevel2
          (managedLevel1, native2);
        managedLevel3 = new BlasInterface.ManagedBlasLevel3
          (managedLevel1, managedLevel2);
        managedLapack = new LapackInterface.ManagedLapack();

        // Select the default implementations.
        if (level1 == null) level1 = managedLevel1;
        // Level 1 defaults to managed code even when a native Level 1 was found; only UseNative
        // selects native1.
        if (level2 == null) level2 = native2 == null ? managedLevel2 : native2;
        if (level3 == null) level3 = native3 == null ? managedLevel3 : native3;
        if (lapack == null) lapack = nativeLapack == null ? managedLapack : nativeLapack;
        // This stays null when no native sparse kernel exists, because there is no managed sparse
        // fallback.
        if (sparse == null) sparse = nativeSparse;
        // This is set last, inside the lock, so the unlocked early return in Initialize only ever
        // sees a fully selected set of kernels.
        initialized = true;
      }
    }

    #endregion

    #region Methods for global algorithm selection

    /// <summary>
    /// Switches all linear algebra algorithms to 
    /// managed code algorithms, avoiding the use of native
    /// kernels.
    /// </summary>
    /// <overloads>
    /// Switches all linear algebra algorithms to managed code algorithms.
    /// </overloads>
    /// <remarks>
    /// <para>
    /// Call this method to instruct the library not to use
    /// the native kernel even when it is available.
    /// </para>
    /// <para>
    /// The native kernel can be reinstalled with the 
    /// <see cref="UseNative()"/> method.
    /// </para>
    /// </remarks>
    /// 
    public static void UseManaged()
    {
      // Initialize runs first so the managed instances exist before they are assigned.
      if (!initialized) Initialize();
      lock (lockObject)
      {
        useManaged = true;
        level1 = managedLevel1;
        level2 = managedLevel2;
        level3 = managedLevel3;
        lapack = managedLapack;
      }
    }

    /// <summary>
    /// Resets the linear algebra assembly to use native (unmanaged) kernels, if
    /// available.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Call this method to reset  the linear algebra assembly to use native (unmanaged) kernels, if
    /// available.
    /// </para>
    /// <para>
    /// If the native kernel could be loaded and the license allows its use,
    /// all linear algebra calculations are done using native code.
    /// If the native kernel does not support a certain method, or if 
    /// the native kernel could
    /// not be loaded, or if the license does not permit its use, then the
    /// managed code algorithms are used.
    /// </para>
    /// <para>
    /// If the current settings force the use of managed code algorithms only, 
    /// this method will restore the use of the native kernel.
    /// </para>
    /// </remarks>
    public static void UseNative()
    {
      if (!initialized) Initialize();
      lock (lockObject)
      {
        // Each level falls back to its managed implementation on its own, so a partial native
        // kernel still gives a complete set.
        useManaged = false;
        level1 = native1 == null ? managedLevel1 : native1;
        level2 = native2 == null ? managedLevel2 : native2;
        level3 = native3 == null ? managedLevel3 : native3;
        lapack = nativeLapack == null ? managedLapack : nativeLapack;
        sparse = nativeSparse;
      }
    }

    /// <summary>
    /// Uses the specified implementation of linear algebra kernels.
    /// </summary>
    /// <param name="level1">
    /// The linear algebra kernel providing the methods for BLAS Level-1.
    /// </param>
    /// <param name="level2">
    /// The linear algebra kernel providing the methods that are 
    /// added to those of BLAS Level-1 for BLAS Level-2.
    /// </param>
    /// <param name="level3">
    /// The linear algebra kernel providing the methods that are 
    /// added to those of BLAS Level-2 for BLAS Level-3.
    /// </param>
    /// <param name="lapack">
    /// The linear algebra kernel providing the methods for 
    /// the LAPACK linear algebra library. The LAPACK interface
    /// encodes much functionality that is extra to the BLAS routines.
    /// </param>
    public static void UseCustom(
      BlasInterface.BlasLevel1 level1,
      BlasInterface.BlasLevel2 level2,
      BlasInterface.BlasLevel3 level3,
      LapackInterface.Lapack lapack)
    {
      // This does not call Initialize and does not check for null, so passing null for a level
      // leaves that field null until its getter next triggers initialization. Once initialization
      // has run, it does not refill the field.
      lock (lockObject)
      {
        Kernel.level1 = level1;
        Kernel.level2 = level2;
        Kernel.level3 = level3;
        Kernel.lapack = lapack;
      }
    }
    #endregion

    #region Algorithm selection properties

    /// <summary>
    /// Gets or sets the linear algebra kernel providing the methods for BLAS Level-1.
    /// </summary>
    /// <value>
    /// The <see cref="BlasInterface.BlasLevel1"/> instance that provides the methods for 
    /// BLAS Level 1 operations. Assigning <c>null</c> has no effect.
    /// </value>
    public static BlasInterface.BlasLevel1 Level1
    {
      get
      {
        // Reading a field that is null triggers lazy initialization. For Sparse this can return
        // null even afterwards, because no managed sparse kernel exists.
        if (level1 == null) Initialize();
        return level1;
      }

      set
      {
        lock (lockObject)
        {
          // Null assignments are ignored, so a property can never be cleared back to its default
          // through the setter.
          if (value != null) level1 = value;
        }
      }
    }

    /// <summary>
    /// Gets or sets the linear algebra kernel 
    /// providing the methods that are added to those of BLAS Level-1 for BLAS Level-2.
    /// </summary>
    /// <value>
    /// The <see cref="BlasInterface.BlasLevel2"/> instance that provides the methods for 
    /// BLAS Level 2 operations. Assigning <c>null</c> has no effect.
    /// </value>
    public static BlasInterface.BlasLevel2 Level2
    {
      get
      {
        if (level2 == null) Initialize();
        return level2;
      }
      set
      {
        lock (lockObject)
        {
          if (value != null) level2 = value;
        }
      }
    }

    /// <summary>
    /// Gets or sets the linear algebra kernel 
    /// providing the methods that are added to those of BLAS Level-2 for BLAS Level-3.
    /// </summary>
    /// <value>
    /// The <see cref="BlasInterface.BlasLevel3"/> instance that provides the methods for 
    /// BLAS Level 3 operations. Assigning <c>null</c> has no effect.
    /// </value>
    /// <seealso cref="BlasLevel3"/>
    public static BlasInterface.BlasLevel3 Level3
    {
      get
      {
        if (level3 == null) Initialize();
        return level3;
      }
      set
      {
        lock (lockObject)
        {
          if (value != null) level3 = value;
        }
      }
    }

    /// <summary>
    /// Gets or sets the linear algebra kernel 
    /// providing the methods for the LAPACK interface.
    /// </summary>
    /// <value>
    /// The <see cref="Lapack"/> instance that provides the methods for 
    /// the LAPACK interface. The LAPACK interface encodes much functionality that
    /// is extra to the BLAS routines. Assigning <c>null</c> has no effect.
    /// </value>
    public static LapackInterface.Lapack Lapack
    {
      get
      {
        if (lapack == null) Initialize();
        return lapack;
      }
      set
      {
        lock (lockObject)
        {
          if (value != null) lapack = value;
        }
      }
    }

    /// <summary>
    /// Gets or sets the linear algebra kernel 
    /// providing the methods for the "sparse" interface.
    /// </summary>
    /// <value>The default value is <c>null</c> (<c>Nothing</c> in 
    /// Visual Basic) if no native sparse interface is available.</value>
    public static Sparse.BlasInterface.SparseBlas Sparse
    {
      get
      {
        if (sparse == null) Initialize();
        return sparse;
      }
      set
      {
        lock (lockObject)
        {
          if (value != null) sparse = value;
        }
      }
    }
    #endregion

    #region Utility methods

    /// <summary>
    /// Returns a copy of the vector in a contiguous block,
    /// and an offset.
    /// </summary>
    internal static double[] CopyToContiguousStorage(Vector v, out int offset)
    {
      // For a unit-stride GeneralVector this returns the vector's own storage rather than a copy,
      // together with its offset. Callers that write into the result then change the vector
      // directly.
      GeneralVector gv = v as GeneralVector;
      if (gv != null)
      {
        if (gv.stride == 1)
        {
          offset = gv.offset;
          return gv.data;
        }
        else
        {
          // For a strided vector the elements are packed into a new array starting at 0. For
          // example, offset 2, stride 3 and length 3 copies data[2], data[5] and data[8].
          offset = 0;
          double[] rtnValue = new double[gv.length];
          int index = gv.offset;
          for (int i = 0; i < gv.length; i++)
          {
            rtnValue[i] = gv.data[index];
            index += gv.stride;
          }
          return rtnValue;
        }
      }
      else
      {
        offset = 0;
        double[] rtnValue = new double[v.length];
        for (int i = 0; i < v.length; i++)
        {
          rtnValue[i] = v[i];
        }
        return rtnValue;
      }
    }

    /// <summary>
    /// Copies the elements in the given array into the given vector.
    /// </summary>
    internal static void CopyFromContiguousStorage(double[] data, Vector v)
    {
      GeneralVector gv = v as GeneralVector;
      if (gv != null)
      {
        // When the array is the vector's own storage, the data is already in place, so copying is
        // skipped. This pairs with the shared-array case in CopyToContiguousStorage.
        if (data == gv.data) return;
        int index = gv.offset;
        for (int i = 0; i < gv.length; i++)
        {
          gv.data[index] = data[i];
          index += gv.stride;
        }
      }
      else
      {
        for (int i = 0; i < v.length; i++)
        {
          v[i] = data[i];
        }
      }
    }
    #endregion

    /// <summary>
    /// Presents a GeneralMatrix as column-major storage for kernel calls. Restore must be called
    /// afterwards with the same matrix to undo any rearrangement.
    /// </summary>
    internal struct DoubleDataBlock
    {
      
      public double[] Data;
      public int Offset, Stride; 

      public DoubleDataBlock(GeneralMatrix m)
      {
        // Column-major matrices are used in place with no copy.
        if (m.ElementOrder == MatrixElementOrder.ColumnMajor)
        {
          Data = m.data;
          Offset = m.offset;
          Stride = m.stride;
        }
        else if (m.rowCount == m.columnCount)
        {
          Data = m.data;
          Offset = m.offset;
          Stride = m.stride;
          TransposeSquare(m);
        }
        else
        {
          // A non-square row-major matrix is copied into a new packed column-major array whose
          // leading dimension is rowCount. Element (j,i) is read from offset + i + j*stride.
          Offset = 0;
          Stride = m.rowCount;
          Data = new double[m.rowCount * m.columnCount];
          int arrayIndex = 0;
          int colStart = m.offset;
          for (int i = 0; i < m.columnCount; i++)
          {
            int rowStart = colStart;
            for (int j = 0; j < m.rowCount; j++)
            {
              Data[arrayIndex++] = m.data[rowStart];
              rowStart += m.stride;
            }
            colStart++;
          }
        }
      }

      public void Restore(GeneralMatrix m)
      {
        if (m.ElementOrder == MatrixElementOrder.ColumnMajor)
        {
          return;
        }
        else if (m.rowCount == m.columnCount)
        {
          TransposeSquare(m);
        }
        else
        {
          // Writes the packed column-major copy back into the row-major storage, walking the same
          // index pattern that the constructor used to read it.
          int arrayIndex = 0;
          int colStart = m.offset;
          for (int i = 0; i < m.columnCount; i++)
          {
            int rowStart = colStart;
            for (int j = 0; j < m.rowCount; j++)
            {
              m.data[rowStart] = Data[arrayIndex++];
              rowStart += m.stride;
            }
            colStart++;
          }
        }
      }

      /// <summary>
      /// Swaps each element above the diagonal with its mirror below it. Each outer step moves both
      /// starting positions one step along the diagonal, by 1 + stride.
      /// </summary>
      private static void TransposeSquare(GeneralMatrix m)
      {
        int colStart = m.offset + 1;
        int rowStart = m.offset + m.stride;
        double val;
        for (int i = 0; i < m.columnCount-1; i++)
        {
          int col = colStart;
          int row = rowStart;
          for (int j = i + 1; j < m.columnCount; j++)
          {
            val = m.data[col];
            m.data[col] = m.data[row];
            m.data[row] = val;
            col++;
            row += m.stride;
          }
          colStart += 1 + m.stride;
          rowStart += 1 + m.stride;
        }
      }
    }
  }
}
