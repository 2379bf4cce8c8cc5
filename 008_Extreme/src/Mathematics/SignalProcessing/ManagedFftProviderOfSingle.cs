using System;
using Extreme.Providers;
using Extreme.Mathematics.SignalProcessing;

namespace Extreme.Mathematics.SignalProcessing
{
    /// <summary>
    /// Provides methods for creating Fourier transfom implementations.
    /// </summary>
    public class ManagedFftProviderOfSingle : FftOperations<Single>
    {
        /// <summary>
        /// Creates an instance of the <see cref="ManagedFftProviderOfSingle"/>
        /// class.
        /// </summary>
        /// <param name="useTemplates">
        /// Indicates whether native code provider should be used optionally.
        /// </param>
        internal ManagedFftProviderOfSingle(Boolean useTemplates)
        {
            this.useTemplates = useTemplates;

            if (useTemplates)
            {
                // See if there are any suitable implementations already.
                if (ImplementationManager<FftOperations<Single>>.IsInitialized)
                {
                    // If a native implementation was registered before this provider was created,
                    // it is picked up immediately, without waiting for the event.
                    nativeImplementation = Extreme.Providers.ImplementationManager<Extreme.Mathematics.SignalProcessing.FftOperations<Single>>.NativeImplementation;
                }

                // Check if any implementation providers are later added.
                ImplementationManager<FftOperations<Single>>.AddedImplementation += AddedImplementation;
            }
        }


        /// <summary>
        /// Gets the name of the provider.
        /// </summary>
        public override String Name
        {
            get
            {
                if (!this.useTemplates)
                {
                    return "Managed implementation";
                }
                else
                {
                    return "Hybrid managed/native implementation";
                }
            }
        }


        /// <summary>
        /// Gets the platform that the components provided
        /// work on.
        /// </summary>
        public override Platform Platform
        {
            get
            {
                if (this.nativeImplementation != null)
                {
                    return Platform.Native;
                }
                else
                {
                    return Platform.Managed;
                }
            }
        }

        
        private void AddedImplementation(Object sender, 
            ImplementationEventArgs<FftOperations<Single>> e)
        {
            // consider external native implementation
            if (!this.useTemplates || (this.nativeImplementation != null))
            {
                return;
            }

            // Managed implementations are skipped, which prevents this provider from delegating to
            // another managed provider.
            if (e.Implementation.Platform != Platform.Managed)
            {
                this.nativeImplementation = e.Implementation;
                return;
            }
        }


        /// <summary>
        /// Gets or sets the vector length above which the data will
        /// be processed using optimized native code if real data
        /// of type <see cref="Single"/> is given as input.
        /// </summary>
        /// <remarks>
        /// <para>
        /// For very small vectors, the cost of using the native code
        /// provider exceeds the gains of using optimized native code.
        /// This property is used to control for what vector lengths
        /// native code gets used instead of the managed code provider
        /// when real data of type <see cref="Single"/> is used.
        /// </para>
        /// <para>
        /// A suitable threshold length is the default value,
        /// which is 64.
        /// </para>
        /// </remarks>
        public Int32 RealManagedThresholdLength
        {
            get { return this.realManagedThresholdLength; }
            set { this.realManagedThresholdLength = value; }
        }


        /// <summary>
        /// Gets or sets the vector length above which the data will
        /// be processed using optimized native code if complex
        /// data with real and imaginary components of type
        /// <see cref="Single"/> is given as input.
        /// </summary>
        /// <remarks>
        /// <para>
        /// For very small vectors, the cost of using the native code
        /// provider exceeds the gains of using optimized native code.
        /// This property is used to control for what vector lengths
        /// native code gets used instead of the managed code provider
        /// when complex data is used.
        /// </para>
        /// <para>
        /// A suitable threshold length is the default value,
        /// which is 32.
        /// </para>
        /// </remarks>
        public Int32 ComplexManagedThresholdLength
        {
            get { return this.complexManagedThresholdLength; }
            set { this.complexManagedThresholdLength = value; }
        }


        /// <summary>
        /// Creates a one-dimensional real Fourier transform.
        /// The component values are of type <see cref="Single"/>.
        /// </summary>
        public override Fft<Single> Create1DRealFft(Int32 length)
        {
            // The threshold is inclusive: a length equal to the threshold still uses managed code.
            if ((length <= this.realManagedThresholdLength) ||
                (this.nativeImplementation == null))
            {
                return new ManagedFftOfSingle(
                    FftDomain.Real, length);
            }

            return this.nativeImplementation.Create1DRealFft(length);
        }


        /// <summary>
        /// Creates a one-dimensional complex Fourier transform.
        /// The component values are of type <see cref="Single"/>.
        /// </summary>
        public override Fft<Single>
            Create1DComplexFft(Int32 length)
        {
            if ((length <= this.complexManagedThresholdLength) ||
                (this.nativeImplementation == null))
            {
                return new ManagedFftOfSingle(
                    FftDomain.Complex, length);
            }

            return this.nativeImplementation.Create1DComplexFft(length);
        }


        /// <summary>
        /// Creates a two-dimensional real Fourier transform.
        /// The component values are of type <see cref="Single"/>.
        /// </summary>
        public override Fft2D<Single> Create2DRealFft(
            Int32 rowCount, Int32 columnCount)
        {
            // The product is computed in 64 bits so that a size such as 70000 by 70000 is caught
            // here instead of overflowing.
            Int64 totalLength = rowCount * (Int64)columnCount;

            if (totalLength > Int32.MaxValue)
            {
                throw new ArgumentOutOfRangeException("rowCount");
            }
            
            // For 2D transforms the threshold is compared with the total number of elements, not
            // with either dimension on its own.
            if ((totalLength <= this.realManagedThresholdLength) ||
                (this.nativeImplementation == null))
            {
                // The managed 2D transform receives this provider, so its row and column
                // transforms can still go native when they are long enough.
                return new ManagedFft2DOfSingle(
                    this, FftDomain.Real, rowCount, columnCount);
            }

            return this.nativeImplementation.Create2DRealFft(rowCount, columnCount);
        }


        /// <summary>
        /// Creates a two-dimensional complex Fourier transform.
        /// The component values are of type <see cref="Single"/>.
        /// </summary>
        public override Fft2D<Single> Create2DComplexFft(
            Int32 rowCount, Int32 columnCount)
        {
            Int64 totalLength = rowCount * (Int64)columnCount;

            if (totalLength > Int32.MaxValue)
            {
                throw new ArgumentOutOfRangeException("rowCount");
            }

            if ((totalLength <= this.complexManagedThresholdLength) ||
                (this.nativeImplementation == null))
            {
                return new ManagedFft2DOfSingle(
                    this, FftDomain.Complex, rowCount, columnCount);
            }

            return this.nativeImplementation.Create2DComplexFft(rowCount, columnCount);
        }


        private Boolean useTemplates;
        private FftOperations<Single> nativeImplementation;

        private Int32 realManagedThresholdLength = 64;
        private Int32 complexManagedThresholdLength = 32;
    }
}
