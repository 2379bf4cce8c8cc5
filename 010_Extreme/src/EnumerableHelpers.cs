/*
 * Supplies two small internal structs: a sequence that yields exactly one value, and a
 * fixed-capacity stack over an array.
 */
using System.Collections;
using System.Collections.Generic;

namespace Extreme
{
    internal struct SingletonEnumerable<T> : IEnumerable<T>
    {
        private readonly T value;

        public SingletonEnumerable(T value) => this.value = value;

        /// <summary>
        /// The implicit conversion lets a bare T be passed wherever this struct is expected.
        /// </summary>
        public static implicit operator SingletonEnumerable<T>(T value) => new SingletonEnumerable<T>(value);

        public IEnumerator<T> GetEnumerator()
        {
            yield return value;
            yield break;
        }

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// Copying this struct copies Count but shares Items, so pushes through a copy overwrite slots
    /// without moving the original's Count.
    /// </summary>
    internal struct ValueStack<T>
    {
        public int Count;
        public readonly T[] Items;

        public ValueStack(int capacity)
        {
            Items = new T[capacity];
            Count = 0;
        }

        public void Clear()
        {
            Count = 0;
        }

        public void Push(T item)
        {
            Items[Count++] = item;
        }

        public void Add(T item)
        {
            Items[Count++] = item;
        }

        public T Pop()
        {
            return Items[--Count];
        }
    }
}
