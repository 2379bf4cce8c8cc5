/*
 * Wraps a native memory handle obtained from a DistributedProvider and shares it through a
 * reference count. The creator holds one reference, AddReference adds more, and each Release drops
 * one; the last Release returns the handle to the provider and zeroes it. Memory is allocated
 * once, either by the length constructor or by calling Allocate or TryAllocate while no handle is
 * held. The pending, modified and location states share one flag field.
 */
using System;
using Extreme.Mathematics.Distributed;

namespace Extreme
{
    class DistributedMemory<T>
    {
        private DistributedProvider provider;
        private int referenceCount;
        private IntPtr handle;
        private NY flags;

        public DistributedMemory(DistributedProvider provider)
        {
            this.provider = provider;
            this.handle = IntPtr.Zero;
            // The count starts at one for the creator, even though no memory is held yet.
            this.referenceCount = 1;
        }

        public DistributedMemory(DistributedProvider provider, int length) : this(provider)
        {
            this.Allocate(length);
        }

        public bool TryAllocate(int length)
        {
            // A nonzero handle means memory is already held, so a second allocation is refused
            // rather than overwriting the existing handle.
            if (this.handle != IntPtr.Zero)
            {
                throw new InvalidOperationException("Invalid reallocation.");
            }
            // The provider writes the handle through the out parameter and reports success.
            return this.provider.TryAllocate<T>(length, out this.handle);
        }

        public void Allocate(int length)
        {
            if (!this.TryAllocate(length))
            {
                throw new Exception("Distributed allocation failed.");
            }
        }

        public DistributedMemory<T> AddReference()
        {
            System.Threading.Interlocked.Increment(ref this.referenceCount);
            // Returning the same instance lets callers hold the shared reference directly.
            return this;
        }

        public void Release()
        {
            lock (this)
            {
                System.Threading.Interlocked.Decrement(ref this.referenceCount);
                if (this.referenceCount <= 0)
                {
                    provider.Free(this.handle);
                    this.handle = IntPtr.Zero;
                }
            }
        }

        public IntPtr Handle
        {
            get { return this.handle; }
        }

        public bool IsAllocated
        {
            get { return this.handle != IntPtr.Zero; }
        }

        public bool IsPending
        {
            get
            {
                return (this.flags & NY.CB) != 0;
            }
            internal set
            {
                if (value)
                {
                    this.flags |= NY.CB;
                }
                else
                {
                    this.flags &= ~NY.CB;
                }
            }
        }

        public bool IsModified
        {
            get
            {
                return (this.flags & NY.DB) != 0;
            }
            internal set
            {
                if (value)
                {
                    this.flags |= NY.DB;
                }
                else
                {
                    this.flags &= ~NY.DB;
                }
            }
        }

        public DistributedDataLocation Location
        {
            // The location is kept in the low four bits, so a flag value of 0x13 reads as location
            // 3.
            get { return (DistributedDataLocation)((int)this.flags & 15); }
            internal set { this.flags = (NY)value; }
        }
    }
}
