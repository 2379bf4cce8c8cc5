using System;
using System.Reflection;

namespace Extreme.Mathematics.SignalProcessing
{
    /// <summary>
    /// Represents an implementation of the fast Fourier transform.
    /// </summary>
    public abstract class FftProvider
    {
        private static FftProvider current;
        private static FftProvider native;
        private static ManagedFftProvider managed;

        /// <summary>
        /// Initializes a new instance of the <see cref="FftProvider"/> class.
        /// </summary>
        protected FftProvider()
        {
            // Every provider, managed or native, checks the license when created.
            License.Verify();
        }

        private static object lockObject = new object();

        /// <summary>
        /// Gets the current FFT provider.
        /// </summary>
        /// <value>The current provider.</value>
        /// <remarks>Defaults to the native provider if available; otherwise, the
        /// managed provider is used. To change the setting, use
        /// <see cref="UseManaged"/> or <see cref="UseNative"/>.</remarks>
        public static FftProvider Current
        {
            get
            {
                // The default is resolved once under the lock; later reads reuse it.
                lock (lockObject)
                {
                    if (current == null)
                    {
                        current = GetDefault();
                    }
                }
                return current;
            }
        }

        /// <summary>
        /// Gets the managed provider.
        /// </summary>
        /// <value>The managed provider.</value>
        public static ManagedFftProvider ManagedProvider
        {
            get
            {
                lock (lockObject)
                {
                    if (managed == null)
                    {
                        // GetDefault is called only for its side effect of creating the managed
                        // and native providers.
                        GetDefault();
                    }
                }
                return managed;
            }
        }

        /// <summary>
        /// Gets the native provider.
        /// </summary>
        /// <value>The native provider.</value>
        public static FftProvider NativeProvider
        {
            get
            {
                FftProvider result;
                lock (lockObject)
                {
                    // The managed provider is the marker that detection has run, since native may
                    // stay null when no native assembly loads.
                    if (managed == null)
                    {
                        GetDefault();
                    }
                    result = native;
                }
                // Null when no native provider could be loaded.
                return result;
            }
        }

        /// <summary>
        /// Sets the current provider to the managed provider.
        /// </summary>
        public static void UseManaged()
        {
            lock (lockObject)
            {
                if (current == null)
                {
                    // Ensures managed is created before it is assigned.
                    GetDefault();
                }
                current = managed;
            }


        }

        /// <summary>
        /// Sets the current provider to the native provider.
        /// </summary>
        /// <remarks>The native provider is only available if the <em>Extreme Toolkit for FFT .NET</em>
        /// is installed. If it is not available, the current provider is left unchanged.</remarks>
        public static void UseNative()
        {
            lock (lockObject)
            {
                if (current == null)
                {
                    GetDefault();
                }
                // With no native provider, the current choice stays as it was.
                if (native != null)
                {
                    current = native;
                }
            }
        }

        /// <summary>
        /// Always creates a new managed provider and sets native when one loads; callers hold
        /// lockObject.
        /// </summary>
        private static FftProvider GetDefault()
        {
            // Create the managed provider.
            managed = new ManagedFftProvider();

            string assemblyName = string.Empty;
            string objDir = string.Empty;
            // The pointer size picks the 32-bit or 64-bit native assembly.
            if (IntPtr.Size == 4)
            {
                objDir = "Extreme.NativeFft.x86.20";
                assemblyName = "Extreme.NativeFft.x86.20, Version=2.1.7017.0, Culture=neutral, PublicKeyToken=9e513770f58567b2";
            }
            else if (IntPtr.Size == 8)
            {
                assemblyName = "Extreme.NativeFft.x64.20";
                objDir = "Extreme.NativeFft.x64.20, Version=2.1.7017.0, Culture=neutral, PublicKeyToken=9e513770f58567b2";
            }
            Assembly nativeAssembly = null;
            // The two names are tried in turn; load failures are swallowed and fall back to the
            // managed provider.
            try
            {
                nativeAssembly = Assembly.Load(assemblyName);
            }
            catch (Exception)
            {
                try
                {
                    nativeAssembly = Assembly.Load(objDir);
                }
                catch (Exception) { }
            }
            if (nativeAssembly != null)
            {
                // The first type deriving from FftProvider is used and needs a public
                // parameterless constructor.
                foreach (Type t in nativeAssembly.GetTypes())
                {
                    if (t.IsSubclassOf(typeof(FftProvider)))
                    {
                        native = (FftProvider)t.GetConstructor(Type.EmptyTypes).Invoke(null);
                        break;
                    }
                }
            }
            if (native == null)
                return managed;
            return native;
        }

        /// <summary>
        /// Creates a new 1-D real data FFT.
        /// </summary>
        /// <param name="length">The length of the data to be transformed.</param>
        /// <returns>A <see cref="Fft"/> object that can be used to compute the
        /// FFT on the specified data length.</returns>
        public abstract Fft Create1DRealFft(int length);

        /// <summary>
        /// Creates a new 1-D complex data FFT.
        /// </summary>
        /// <param name="length">The length of the data to be transformed.</param>
        /// <returns>A <see cref="Fft"/> object that can be used to compute the
        /// FFT on the specified data length.</returns>
        public abstract Fft Create1DComplexFft(int length);

        /// <summary>
        /// Creates a new 2-D real data FFT.
        /// </summary>
        /// <param name="rowCount">The row count of the data to be transformed.</param>
        /// <param name="columnCount">The column count of the data to be transformed.</param>
        /// <returns>A <see cref="Fft2D"/> object that can be used to compute the
        /// FFT on the specified data length.</returns>
        public virtual Fft2D Create2DRealFft(int rowCount, int columnCount)
        {
            // Providers that offer 2-D transforms override this; the base never supports them.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Creates a new 2-D complex data FFT.
        /// </summary>
        /// <param name="rowCount">The row count of the data to be transformed.</param>
        /// <param name="columnCount">The column count of the data to be transformed.</param>
        /// <returns>A <see cref="Fft2D"/> object that can be used to compute the
        /// FFT on the specified data length.</returns>
        public virtual Fft2D Create2DComplexFft(int rowCount, int columnCount)
        {
            throw new NotSupportedException();
        }
    }
}
