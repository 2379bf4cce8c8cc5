using System.Collections.Generic;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Mathematics.SignalProcessing;
using System.Linq;

namespace Extreme.Providers
{
    /// <summary>
    /// Holds implementations in registration order and finds them by type; lookups are filtered at
    /// call time, so later additions are visible to queries made afterward.
    /// </summary>
    public class ImplementationProvider
    {
        /// <summary>
        /// The list is not synchronized; adding while another thread enumerates a result of
        /// GetAllImplementations throws InvalidOperationException.
        /// </summary>
        private List<IImplementation> implementations = new List<IImplementation>();

        public ImplementationProvider()
        {
        }
       
        /// <summary>
        /// Gets all implementations of a given type.
        /// </summary>
        /// <typeparam name="T">
        /// The type implemented by the returned set of implementations.
        /// </typeparam>
        /// <returns>
        /// A collection of objects that implement the type <typeparamref name="T"/>.
        /// </returns>
        /// <remarks>
        /// <para>
        /// The type <typeparamref name="T"/> must be an interface type
        /// that implements the <see cref="IImplementation"/> interface.
        /// </para>
        /// </remarks>
        public virtual IEnumerable<T> GetAllImplementations<T>()
        {
            // OfType skips null entries and those not assignable to T; the query is lazy, so it
            // reflects the list when enumerated, not when called.
            return this.implementations.OfType<T>();
        }

        /// <summary>
        /// Gets an implementation of a type specified by the type parameter <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T">
        /// The type of the implementation to return.
        /// </typeparam>
        /// <returns>
        /// An object that implements the <typeparamref name="T"/> interface, or
        /// <c>null</c> if no implementation of this type is available.
        /// </returns>
        /// <remarks>
        /// <para>
        /// The type <typeparamref name="T"/> must be an interface type
        /// that implements the <see cref="IImplementation"/> interface.
        /// </para>
        /// </remarks>
        public T GetImplementation<T>()
        {
            // The earliest registered match wins, so registration order decides which
            // implementation is used; with no match the result is default(T), null for interfaces.
            return this.GetAllImplementations<T>().FirstOrDefault();
        }

        public void Add(IImplementation implementation)
        {
            // Duplicates and null are not rejected; a null entry is never returned by lookups.
            this.implementations.Add(implementation);
        }
    }
}
