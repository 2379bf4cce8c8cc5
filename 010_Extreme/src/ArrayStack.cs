namespace Extreme {
    /// <summary>
    /// A stack implemented with an array (or list) as the underlying data store.
    /// </summary>
    internal struct ArrayStack<A> {
        /// <summary>
        /// The size of the array data store and the next index.
        /// </summary>
        public int count;

        /// <summary>
        /// The array that is the current data store.
        /// </summary>
        public readonly A[] dataStore;

        /// <summary>
        /// Creates an array stack with initial capacity.
        /// </summary>
        public ArrayStack(int initialCapacity) {
            // The capacity is fixed and never grows. The stack is a struct, so copies share this
            // array but each keeps its own count.
            dataStore = new A[initialCapacity];
            count = 0;
        }

        /// <summary>
        /// Clears the stack.
        /// </summary>
        public void Clear() {
            count = 0;
        }

        /// <summary>
        /// Pushes the specified element onto the stack.
        /// </summary>
        public void Push(A a) {
            // Pushing beyond the initial capacity throws IndexOutOfRangeException, and count has
            // already been incremented by then.
            dataStore[count++] = a;
        }

        /// <summary>
        /// Pushes the specified element onto the stack.
        /// </summary>
        public void Add(A element) {
            dataStore[count++] = element;
        }

        /// <summary>
        /// Pops an element off the stack.
        /// </summary>
        /// <returns>The element on top of the stack.</returns>
        public A Pop() {
            // Popped slots are not cleared, so references stay alive in the array until
            // overwritten. Popping an empty stack leaves count at -1 and throws
            // IndexOutOfRangeException.
            A[] dataStore_ = dataStore;
            int num1 = count - 0x1;
            count = num1;

            return dataStore_[num1];
        }
    }
}
