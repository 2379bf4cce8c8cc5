using System;

namespace Extreme.Mathematics
{
	/// <summary>
	/// Identifies the intent of a parameter to a method.
	/// </summary>
	/// <remarks>
	/// This attribute is used to indicate the function that a vector or matrix
	/// method parameter will be used for. For example, a method which accepts an
	/// out parameter and does not first initialize it with a known value can use 
	/// this attribute.
	/// </remarks>
	[AttributeUsage(AttributeTargets.Parameter)]
	public sealed class IntentAttribute : Attribute
	{
		/// <summary>
		/// Immutable once constructed.
		/// </summary>
		private Intent intent;

		/// <summary>
		/// Initializes a new instance of IntentAttribute.
		/// </summary>
		/// <param name="intent">The intent of the parameter.</param>
		public IntentAttribute(Intent intent)
		{
			this.intent = intent;
		}

		/// <summary>
		/// Gets the intent indicated by this attribute.
		/// </summary>
		public Intent Intent
		{
			get
			{
				return intent;
			}
		}
	}
}
