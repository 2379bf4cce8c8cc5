using System;
using System.Collections;

namespace Extreme.Statistics
{
	/// <summary>
	/// Represents a collection of parameters in a regression model.
	/// </summary>
	public class ParameterCollection : CollectionBase {
		/// <summary>
		/// Owning model, kept for the collection's lifetime; it is not read in the code shown.
		/// </summary>
		private Model model;
    
		internal ParameterCollection(Model model) {
			this.model = model;
		}
    
		/// <summary>
		/// Appends to InnerList directly, so OnValidate and the other CollectionBase hooks are
		/// bypassed.
		/// </summary>
		internal Parameter Add(Parameter newParameter) {
			InnerList.Add(newParameter);
			return newParameter;
		}

		/// <summary>
		/// Copies the parameters in the <see cref="ParameterCollection" /> to the specified
		/// array, beginning at the specified index.
		/// </summary>
		/// <param name="array">Target array.</param>
		/// <param name="index">Starting index.</param>
		public void CopyTo(Parameter[] array, int index) {
			if (array == null)
			{
				ThrowException.ArgumentNull("array");
			}
			// Negative indexes fail here; too little room in the array is left for
			// ArrayList.CopyTo to report.
			if (index < 0)
			{
				ThrowException.ArgumentOutOfRange("index");
			}
			InnerList.CopyTo(array, index);
		}

		/// <summary>
		/// Determines whethe a certain parameter is included in a parameter collection.
		/// </summary>
		/// <param name="parameter">The parameter to search for.</param>
		/// <returns><c>true</c> if <paramref name="parameter" /> is found in
		/// this <see cref="ParameterCollection" />, otherwise <c>false</c>.</returns>
		public bool Contains(Parameter parameter)
		{
			return InnerList.Contains(parameter);
		}
		
		/// <summary>
		/// Removes a parameter from the collection.
		/// </summary>
		/// <param name="parameter">The parameter to remove.</param>
		internal void Remove(Parameter parameter)
		{
			// Removing a parameter that is not present does nothing.
			InnerList.Remove(parameter);
		}
		
		/// <summary>
		/// Validates that the object is a valid Parameter object.
		/// </summary>
		/// <param name="value">The object to validate.</param>
		protected override void OnValidate(object value) {
			base.OnValidate(value);
			// Rejects non-Parameter values that come through the IList view of CollectionBase.
			if (!(value is Parameter)) {
				throw new System.InvalidCastException();
			}
		}
    
		internal Parameter Insert(int index, Parameter parameter) {
			if (parameter == null) {
				// The name reported in the exception is "variable", not "parameter".
				ThrowException.ArgumentNull("variable");
			}
			// Index equal to Count is allowed and appends at the end.
			if (index < 0 || index > InnerList.Count) {
				ThrowException.ArgumentOutOfRange("index");
			}
			InnerList.Insert(index, parameter);
			return parameter;
		}

		/// <summary>
		/// Retrieves the index of a specified <see cref="Parameter" />object in the collection, if it exists.
		/// </summary>
		/// <param name="parameter">The <see cref="Parameter" /> object for which the index is returned.</param>
		/// <returns>The zero-based index of the <paramref name="parameter" /> object. If the <see cref="Parameter" />
		/// object does not exist in the collection, returns -1.</returns>
		public int IndexOf(Parameter parameter)
		{
			return InnerList.IndexOf(parameter);
		}
    
		/// <summary>
		/// Gets the parameter with the specified name.
		/// </summary>
		public Parameter this[string name] {
			get {
				// Linear search that compares names with case-sensitive ordinal equality; the
				// first match wins if names repeat.
				foreach (Parameter parameter in InnerList) {
					if (parameter.Name == name) {
						return parameter;
					}
				}
				// An unknown name throws; the return only satisfies the compiler.
				ThrowException.ArgumentOutOfRange("name");
				return null;
			}
		}

		/// <summary>
		/// Gets the <see cref="Parameter" /> at the specified index in the collection.
		/// </summary>
		/// <param name="index">Zero-based index of the parameter to return.</param>
		/// <returns>The parameter at <paramref name="index" />.</returns>
		/// <exception cref="ArgumentOutOfRangeException"><paramref name="index" /> is
		/// less than zero or greater than or equal to Count.
		/// </exception>
		public Parameter this[int index] {
			get {
				if (index < 0 || index >= InnerList.Count)
				{
					ThrowException.ArgumentOutOfRange("index");
				}
				return (Parameter)InnerList[index];
			}
		}
	}
}
