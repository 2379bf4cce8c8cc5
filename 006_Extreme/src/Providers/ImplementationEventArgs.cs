using System;

namespace Extreme.Providers
{
    /// <summary>
    /// Contains information about an implementation.
    /// </summary>
    /// <remarks>
    /// Implementations are oject instances that implement some <see cref="IImplementation"/>
    /// interface.
    /// </remarks>
    /// <typeparam name="T">
    /// The type of the <see cref="IImplementation"/> that this <see cref="ImplementationEventArgs&lt;T&gt;"/>
    /// object is concerned with.
    /// </typeparam>
    public class ImplementationEventArgs<T> : EventArgs
        where T:IImplementation
    {
        /// <summary>
        /// The constraint on T means a value type implementing IImplementation can be stored, in
        /// which case Implementation returns a copy.
        /// </summary>
        private T implementation;

        /// <summary>
        /// Initializes a new instance of the 
        /// <see cref="ImplementationEventArgs&lt;T&gt;"/> class.
        /// </summary>
        /// <param name="implementation">
        /// The implementation of the interface specified by the type argument <typeparamref name="T"/>.
        /// </param>
        public ImplementationEventArgs(T implementation)
        {
            // Null is accepted and stored unchanged; handlers must not assume Implementation is
            // set.
            Implementation = implementation;
        }

        /// <summary>
        /// Gets the implementation of the interface specified by the type argument <typeparamref name="T"/>.
        /// </summary>
        public T Implementation
        {
            get { return implementation; }
            // The private setter keeps the arguments immutable after construction, so every
            // handler of one event sees the same implementation.
            private set { implementation = value; }
        }
    }
}
