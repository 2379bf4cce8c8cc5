using Extreme.Providers;

namespace Extreme.Mathematics.SignalProcessing
{

	/// <summary>
	/// Provides implementations of the fast Fourier transform on the managed side.
	/// </summary>
	/// <remarks>
	/// <para>
	/// If hybrid mode is activated, this class provides a wrapper for native FFT implementations.
	/// When an FFT instance is requested, it uses a native FFT implementation for
	/// sufficiently large lengths, or uses its managed implementation for smaller lengths.</para>
	/// <para>
	/// When hybrid mode is activated, this class automatically uses native FFT implementations
	/// if they become available.</para>
	/// </remarks>
	public class ManagedFftProvider : FftOperations<double>
	{

		/// <summary>
		/// In hybrid mode, lengths above the thresholds go to a native provider when one has been
		/// found.
		/// </summary>
		private bool isHybrid;
		private FftProvider<double> nativeProvider;
		private int realThreshold = 64;
		private int complexThreshold = 32;

		internal ManagedFftProvider(bool isHybrid)
		{
			this.isHybrid = isHybrid;

			// If hybrid, add event handler to check for loaded implementations.

			if (isHybrid)
			{
				// A native provider already registered is used at once, and the handler below
				// picks up providers that load later.
				if (ImplementationManager<FftProvider<double>>.HasNativeProviders)
					nativeProvider = ImplementationManager<FftProvider<double>>.NativeImplementation;
				ImplementationManager<FftProvider<double>>.AddedImplementation += OnAddedImplementation;
			}
		}

		public override string Name
		{
			get
			{
				if (!isHybrid) return "Managed implementation";
				return "Hybrid managed/native implementation";
			}
		}

		public override Platform Platform
		{
			get
			{
				if (nativeProvider != null) return Platform.Hybrid;
				return Platform.Managed;
			}
		}

		void OnAddedImplementation(object sender, ImplementationEventArgs<FftProvider<double>> e)
		{
			// Only the first non-managed implementation is kept; later ones are ignored.
			if (!isHybrid || nativeProvider != null) return;
			if (e.Implementation.Platform != Platform.Managed)
			{
				nativeProvider = e.Implementation;
			}
		}

		public int RealManagedThresholdLength { get => realThreshold; set => realThreshold = value; }

		public int ComplexManagedThresholdLength { get => complexThreshold; set => complexThreshold = value; }

		public override Fft<double> Create1DRealFft(int length)
		{
			// Lengths at or below the threshold always stay managed, even when native code is
			// present.
			if (length <= realThreshold || nativeProvider == null)
				return new ManagedFft(FftDomain.Real, length);
			return nativeProvider.Create1DRealFft(length);
		}

		public override Fft<double> Create1DComplexFft(int length)
		{
			if (length <= complexThreshold || nativeProvider == null)
				return new ManagedFft(FftDomain.Complex, length);
			return nativeProvider.Create1DComplexFft(length);
		}

		public override Fft2D<double> Create2DRealFft(int rowCount, int columnCount)
		{
			// The product is computed in long so that an oversized grid is rejected instead of
			// overflowing int.
			long length = rowCount * (long)columnCount;
			if (length > int.MaxValue) throw new System.ArgumentOutOfRangeException("rowCount");
			if (length <= realThreshold || nativeProvider == null)
				return new ManagedFft2D(this, FftDomain.Real, rowCount, columnCount);
			return nativeProvider.Create2DRealFft(rowCount, columnCount);
		}

		public override Fft2D<double> Create2DComplexFft(int rowCount, int columnCount)
		{
			long length = rowCount * (long)columnCount;
			if (length > int.MaxValue) throw new System.ArgumentOutOfRangeException("rowCount");
			if (length <= complexThreshold || nativeProvider == null)
				return new ManagedFft2D(this, FftDomain.Complex, rowCount, columnCount);
			return nativeProvider.Create2DComplexFft(rowCount, columnCount);
		}
	}
}
