using System;
using System.Runtime.Serialization;
using System.Globalization;

namespace Extreme.Statistics
{
	/// <summary>
	/// The exception that is thrown when a method is called that requires more
	/// data than is actually available.
	/// </summary>
	/// <remarks>
	/// <para>This exception is thrown whenever a method call requires a minimum number of
	/// observations and the given data vector does not contain sufficient data.
	/// Examples include performing a paired t test on a single observation, and
	/// fitting a regression model to observations where the number of parameters exceeds the
	/// number of observations.</para>
	/// </remarks>
	[Serializable]
	public class InsufficientDataException : InvalidOperationException
	{
		/// <summary>
		/// Both lengths stay 0 when a constructor without them is used.
		/// </summary>
		private int requiredDataLength;
		private int actualDataLength;
		
		/// <summary>
		/// Initializes a new instance of the <see cref="InsufficientDataException" /> class with a default error message.
		/// </summary>
		public InsufficientDataException() : base(GetMessage())
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="InsufficientDataException" /> class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		public InsufficientDataException(string message) : base(message)
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="InsufficientDataException" /> class with the required
		/// and actual data lengths.
		/// </summary>
		/// <param name="minimumDataLength">The minimum data length associated with the thrown exception.</param>
		/// <param name="actualDataLength">The actual data length associated with the thrown exception.</param>
		public InsufficientDataException(int minimumDataLength, int actualDataLength)
			: base(GetMessage(minimumDataLength, actualDataLength))
		{
			this.requiredDataLength = minimumDataLength;
			this.actualDataLength = actualDataLength;
		}

		
		/// <summary>
		/// Initializes a new instance of the <see cref="InsufficientDataException" /> class with a specified error message.
		/// </summary>
		/// <param name="minimumDataLength">The minimum data length associated with the thrown exception.</param>
		/// <param name="actualDataLength">The actual data length associated with the thrown exception.</param>
		/// <param name="message">The message that describes the error.</param>
		public InsufficientDataException(string message, int minimumDataLength, int actualDataLength)
			: base(message)
		{
			this.requiredDataLength = minimumDataLength;
			this.actualDataLength = actualDataLength;
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="InsufficientDataException" /> class with a specified error message
		/// and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">The exception that is the cause of the current exception. If
		/// <paramref name="innerException" /> is not <c>null</c>, the current exception is raised in a catch block that
		/// handles <paramref name="innerException" />.</param>
		public InsufficientDataException(string message, Exception innerException) : base(message, innerException)
		{}

		/// <summary>
		/// Initializes a new instance of the <see cref="InsufficientDataException" /> class with a specified error message
		/// and a reference to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		/// <param name="innerException">The exception that is the cause of the current exception. If
		/// <paramref name="innerException" /> is not <c>null</c>, the current exception is raised in a catch block that
		/// handles <paramref name="innerException" />.</param>
		/// <param name="minimumDataLength">The minimum data length associated with the thrown exception.</param>
		/// <param name="actualDataLength">The actual data length associated with the thrown exception.</param>
		public InsufficientDataException(string message, Exception innerException, int minimumDataLength, int actualDataLength)
			: base(message, innerException)
		{
			this.requiredDataLength = minimumDataLength;
			this.actualDataLength = actualDataLength;
		}
		

		/// <summary>
		/// Initializes a new instance of the <see cref="InsufficientDataException" /> class with serialized data.
		/// </summary>
		/// <param name="info">The object that holds the serialized object data.</param>
		/// <param name="context">The contextual information about the source or destination.</param>
		/// <exception cref="ArgumentNullException">
		/// The <paramref name="info" /> object is <c>null</c>.
		/// </exception>
		/// <exception cref="SerializationException">
		/// The object name is <c>null</c> or HResult is zero (0).
		/// </exception>
		protected InsufficientDataException(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{}

		/// <summary>
		/// Message with no counts, for when the lengths are not known.
		/// </summary>
		private static string GetMessage()
		{
			return Resources.GetString("insufficientData");
		}
		
		/// <summary>
		/// The format is assumed to take {0} as the minimum and {1} as the actual length, e.g. 2
		/// and 1 for a t test on one observation.
		/// </summary>
		private static string GetMessage(int minimumDataLength, int actualDataLength)
		{
			// Use the current culture, not one that is in some kind of impersonation mode.
			CultureInfo currentCulture = CultureInfo.CurrentCulture;
			return string.Format(currentCulture,
				Resources.GetString("insufficientDataN"), minimumDataLength, actualDataLength);
		}
		
		/// <summary>
		/// Gets the actual length of the data set.
		/// </summary>
		/// <value>The actual number of elements.</value>
		public int ActualDataLength {
			get { return actualDataLength; }
		}

		/// <summary>
		/// Gets the minimum length of the data set required.
		/// </summary>
		/// <value>The minimum number of elements required.</value>
		public int RequiredDataLength {
			get { return requiredDataLength; }
		}
	}
}
