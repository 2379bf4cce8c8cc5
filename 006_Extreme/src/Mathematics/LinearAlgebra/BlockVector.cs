using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Represents a vector that is composed of a sequence of smaller vectors, referred
    /// to as the blocks of the block vector.
    /// </summary>
    /// <typeparam name="T">The type of the vector's elements.</typeparam>
    [Serializable()]
    public sealed class BlockVector<T> : Vector<T>, ICloneable, ISerializable
    {
        const bool DebugTracing = false;

        int[] offsets;
        Vector<T>[] blocks;

        /// <summary>
        /// The maximum number of bytes for a block.
        /// </summary>
        public static int DefaultBlockSize =>
            IntPtr.Size * IntPtr.Size * 64;

        #region Constructors

        BlockVector(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockVector{T}"/> class
        /// having the specified <paramref name="length"/>.
        /// </summary>
        /// <param name="length">The length of the new vector.</param>
        /// <remarks>
        /// The block size is set to the default value of 
        /// <see cref="DefaultBlockSize"/>.
        /// </remarks>
        public BlockVector(int length)
            : this(length, DefaultBlockSize)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockVector{T}"/> class
        /// having the specified <paramref name="length"/> and <paramref name="blockSize"/>.
        /// </summary>
        /// <param name="length">The length of the new vector.</param>
        /// <param name="blockSize">The block size in bytes.</param>
        /// <remarks>
        /// <para>The maximum number of bytes for a block is set by <paramref name="blockSize"/>.
        /// Subvectors that are smaller are combined into a single block.</para>
        /// </remarks>
        public BlockVector(int length, int blockSize)
            : base(length, ArrayAttributes.Default)
        {
            if (blockSize <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(blockSize));
            }

            // Rounds the block count up so a shorter final block holds any remainder. Example:
            // length 10 and blockSize 4 give (10 + 3) / 4 = 3 blocks.
            blocks = new Vector<T>[(length + blockSize - 1) / blockSize];
            // There is one more offset than there are blocks. offsets[0] stays 0 and offsets[i +
            // 1] is the exclusive end of block i.
            offsets = new int[blocks.Length + 1];

            var count = length;
            var currentEnd = 0;
            for (int i = 0; i < blocks.Length; i++)
            {
                // Every block gets blockSize elements except possibly the last. With length 10 and
                // blockSize 4 the lengths are 4, 4 and 2, and the offsets are {0, 4, 8, 10}.
                var currentLength = Math.Min(count, blockSize);
                blocks[i] = Vector.Create<T>(currentLength);
                // After the last block, count may be zero or negative. This is harmless because
                // the loop bound was computed from the rounded-up block count.
                count -= blockSize;
                offsets[i + 1] = currentEnd = currentEnd + currentLength;
            }
        }

        /// <summary>
        /// Sets only the offsets and an array of null blocks. The caller must fill every block
        /// before the vector is used, as ElementwiseOperation does. The offsets array is stored,
        /// not copied, so it may be shared with another vector.
        /// </summary>
        internal BlockVector(int length, int[] paramOffsets)
            : base(length, ArrayAttributes.OwnsData)
        {
            offsets = paramOffsets;
            blocks = new Vector<T>[paramOffsets.Length - 1];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockVector{T}"/> class
        /// by copying the elements from a vector.
        /// </summary>
        /// <param name="original">The original vector.</param>
        /// <param name="blockSize">The block size in bytes.</param>
        /// <param name="intent">The intent.</param>
        public BlockVector(Vector<T> original, int blockSize, Intent intent)
            : base(Vector.Clone(original!), ArrayAttributes.Default)
        {
            CheckArgument.IsNotNull(original, nameof(original));

            if (blockSize <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(blockSize));
            }

            // Uses the same rounded-up block count as the length-based constructor, based on the
            // length taken from the original vector.
            blocks = new Vector<T>[(Length + blockSize - 1) / blockSize];
            offsets = new int[blocks.Length + 1];

            int start = 0;
            for (int i = 0; i < blocks.Length; ++i)
            {
                // The last block is truncated to the elements that remain. Each block is a slice
                // of the original with the given intent, so it may be a view rather than a copy.
                int length = Math.Min(blockSize, Length - start);
                blocks[i] = original.GetSlice(start, start + length - 1, 1, intent);
                offsets[i + 1] = start + length;
                start += blockSize;
            }
        }

        /// <summary>
        /// Splits another vector into slices at the same boundaries as an existing offsets array.
        /// The offsets array is shared, not copied. paramBlocks must be long enough to cover the
        /// last offset.
        /// </summary>
        BlockVector(
            Vector<T> paramBlocks,
            int[] paramOffsets,
            Intent intent)
            : base(paramBlocks.Length, ArrayAttributes.Default)
        {
            offsets = paramOffsets;
            blocks = new Vector<T>[paramOffsets.Length - 1];
            for (int i = 0; i < blocks.Length; ++i)
            {
                // Each slice covers the inclusive range from offsets[i] to offsets[i + 1] - 1.
                blocks[i]
                    = paramBlocks.GetSlice(paramOffsets[i], paramOffsets[i + 1] - 1, 1, intent);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockVector{T}"/> class
        /// from an array of blocks.
        /// </summary>
        /// <param name="blocks">The blocks.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="blocks"/> is null.
        /// </exception>
        /// <exception cref="ArgumentException">
        /// <paramref name="blocks"/> is empty; or one or more of the elements is null.
        /// </exception>
        /// <remarks>
        /// The length of the vector is the sum of the lengths of the <paramref name="blocks"/>.
        /// </remarks>
        public BlockVector(params Vector<T>[] blocks)
            : base(VectorLength(blocks), ArrayAttributes.NonSpecific(MutabilityOfBlocks(blocks)))
        {
            SetupBlocks(blocks);
        }

        /// <summary>
        /// Combines the mutability flags of all blocks with a bitwise OR, so the result carries
        /// every flag set on any block. A null array counts as immutable, so the base constructor
        /// call gets a value before VectorLength rejects the null.
        /// </summary>
        static ArrayMutability MutabilityOfBlocks(Vector<T>[]? blocks)
        {
            if (blocks == null)
            {
                return ArrayMutability.Immutable;
            }

            long mutability = 0;
            for (int i = 0; i < blocks.Length; i++)
            {
                mutability |= (long)blocks[i].Attributes.Mutability;
            }

            return (ArrayMutability)mutability;
        }

        /// <summary>
        /// Runs inside the base constructor call, so this is where a null or empty blocks array is
        /// rejected. It throws before any field is set. The result is the sum of all block lengths.
        /// </summary>
        static int VectorLength(Vector<T>[] blocks)
        {
            CheckArgument.IsNotNull(blocks, nameof(blocks));
            if (blocks.Length == 0)
            {
                throw new ArgumentException("A block vector must have at least one block.");
            }

            var length = blocks[0].Length;
            for (var i = 1; i < blocks.Length; i++)
            {
                var block = blocks[i];
                if (block == null)
                {
                    throw new ArgumentException("One or more of the elements of the 'blocks' array is null.");
                }

                length += block.Length;
            }

            return length;
        }

        /// <summary>
        /// Builds the offsets from the block lengths. The blocks array itself is kept as passed in,
        /// so later changes the caller makes to that array are visible to this vector.
        /// </summary>
        void SetupBlocks(Vector<T>[] paramBlocks)
        {
            offsets = new int[paramBlocks.Length + 1];
            var currentEnd = 0;
            for (int i = 0; i < paramBlocks.Length; ++i)
            {
                offsets[i + 1] = currentEnd = currentEnd + paramBlocks[i].Length;
            }

            blocks = paramBlocks;
        }

        /// <summary>
        /// Splits a vector at this vector's block boundaries, so block i of the result lines up
        /// element for element with block i of this vector.
        /// </summary>
        BlockVector<T> CreateBlocked(Vector<T> vector, Intent intent) =>
            new BlockVector<T>(vector, offsets, intent);

        #endregion

        #region Indexing

        /// <summary>
        /// Makes one block's element writable. If the block cannot do this itself and this vector
        /// is not immutable, the block is replaced with a copy of its values.
        /// Returns false only when this vector's own mutability is immutable.
        /// </summary>
        bool EnsureWritableBlock(int blockIndex, int paramOffset)
        {
            if (!blocks[blockIndex].TryEnsureWritable(paramOffset))
            {
                // Only this vector's mutability is checked here, not the block's. The block's
                // mutability was already folded into it when the vector was built.
                if (LinearMemory.AreImmutable(Attributes.Mutability))
                {
                    // Apparently the user assigned an immutable array; fail
                    return false;
                }

                // Copy-on-write; assign a new array to the block
                blocks[blockIndex] = blocks[blockIndex].Clone();
            }

            return true;
        }
        #endregion

        #region Public members

        /// <summary>
        /// Guarantees that the identified element has a distinct memory location that can be
        /// modified without affecting other instances if the underlying memory is shared.
        /// </summary>
        /// <param name="index">The index of the element that will be modified.</param>
        /// <returns>
        /// <see langword="true"/> if the identified element has a unique memory representation;
        /// <see langword="false"/> if the identified element shares its memory location with
        /// other vector instances that cannot be modified.
        /// </returns>
        /// <remarks>
        /// <para>
        /// You must not modify an element of a vector until you have called 
        /// <see cref="TryEnsureWritable(int)"/> to guarantee that the vector owns the
        /// memory location for the element and is free to modify it. If this method returns
        /// <see langword="true"/>, you can freely modify the element without affecting other
        /// vector instances. If this method returns <see langword="false"/>, the vector's memory
        /// cannot be modified; it is a read-only vector because the original copy of the memory
        /// has been marked read-only.
        /// </para>
        /// </remarks>
        public override bool TryEnsureWritable(int index)
        {
            // A read-only vector fails before any block is looked at. No copy-on-write replacement
            // happens in that case.
            if (Attributes.IsReadOnly)
            {
                return false;
            }

            int blockIndex = GetBlockIndexAndOffset(index, out int paramOffset);
            return EnsureWritableBlock(blockIndex, paramOffset);
        }

        /// <summary>
        /// Returns the sum of the vector's elements.
        /// </summary>
        /// <returns>
        /// The sum of the elements.
        /// </returns>
        public override T Sum()
        {
            // Adds up the block sums in block order, starting from the zero of the element type.
            T sum = Operations<T>.Zero;
            for (int i = 0; i < blocks.Length; i++)
            {
                sum = Operations<T>.Add(sum, blocks[i].Sum());
            }

            return sum;
        }

        /// <summary>
        /// Copies the elements of the block vector into a new array of rank one (vector).
        /// This method completely detaches the block vector from its elements.
        /// </summary>
        /// <returns>
        /// A new vector that contains copies of the elements of the block vector.
        /// </returns>
        public override T[] ToArray()
        {
            // Each block is copied into the array at its starting offset, so the array follows
            // global index order.
            var vector = new T[Length];
            for (int i = 0; i < blocks.Length; i++)
            {
                blocks[i].CopyTo(vector, offsets[i]);
            }

            return vector;
        }

        /// <summary>
        /// Finds the block holding a global index by scanning offsets from the start until the
        /// first offset greater than the index, then stepping back one. The caller must pass an
        /// index in the range 0 to Length - 1. Example: offsets {0, 4, 8, 10} and index 5 stop the
        /// scan at entry 2, giving block 1 and a local offset of 5 - 4 = 1.
        /// </summary>
        int GetBlockIndexAndOffset(int index, out int paramOffset)
        {
            var indexBlock = 0;

            while (index >= offsets[indexBlock])
            {
                indexBlock++;
            }

            // The loop ends one block past the one holding the index, because offsets[i + 1] is
            // the exclusive end of block i.
            indexBlock--;
            paramOffset = index - offsets[indexBlock];
            return indexBlock;
        }

        Vector<T> GetBlock(int index, out int paramOffset) =>
            blocks[GetBlockIndexAndOffset(index, out paramOffset)];

        /// <summary>
        /// Determines whether the element at the specified index can be modified without
        /// affecting other instances if the underlying memory is shared.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns><see langword="true"/> if the element has a unique
        /// memory location that can be modified; otherwise, <see langword="false"/>.
        /// </returns>
        public override bool IsElementWritable(int index)
        {
            // An index out of range returns false instead of throwing. Without this check, the
            // block lookup could read past the end of the offsets array.
            if ((index < 0) || (index >= Length))
            {
                return false;
            }

            var block = GetBlock(index, out var paramOffset);
            return block.IsElementWritable(paramOffset);
        }

        /// <summary>
        /// Gets an element of the vector.
        /// </summary>
        /// <param name="index">The element index.</param>
        /// <returns>The element at the specified index.</returns>
        public override T GetValue(int index)
        {
            var block = GetBlock(index, out var paramOffset);
            return block[paramOffset];
        }

        /// <summary>
        /// Sets an element of the vector.
        /// </summary>
        /// <param name="value">The value to set.</param>
        /// <param name="index">The index of the element to set.</param>
        public override void SetValue(T value, int index)
        {
            ArrayAttributes attributes = Attributes;
            // A read-only vector throws before the index is looked up.
            if (attributes.IsReadOnly)
            {
                throw new ComponentReadOnlyException();
            }

            var block = GetBlock(index, out var paramOffset);
            block.SetValue(value, paramOffset);
        }

        /// <summary>
        /// Gets the number of blocks.
        /// </summary>
        /// <value>The number of blocks.</value>
        public int NumberOfBlocks => blocks.Length;

        /// <summary>
        /// Returns the block with the specified index.
        /// </summary>
        /// <param name="index">The block index.</param>
        /// <returns>The block at the specified index.</returns>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="index"/> is less than zero or greater than or equal to the
        /// number of blocks in the block vector.
        /// </exception>
        public Vector<T> GetBlock(int index)
        {
            if ((index < 0) || (index >= blocks.Length))
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }

            return blocks[index];
        }

        /// <summary>
        /// Assigns a block with the specified index.
        /// </summary>
        /// <param name="value">The new block.</param>
        /// <param name="index">The block index.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        /// <paramref name="index"/> is less than zero or greater than or equal to the
        /// number of blocks in the block vector.
        /// </exception>
        /// <exception cref="DimensionMismatchException">
        /// <paramref name="value"/> does not have the same length as the block it is replacing.
        /// </exception>
        public void SetBlock(Vector<T> value, int index)
        {
            // The read-only check comes first, so a read-only vector throws even when the index or
            // length is invalid.
            if (Attributes.IsReadOnly)
            {
                throw new ComponentReadOnlyException();
            }

            if ((index < 0) || (index >= blocks.Length))
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }

            var currentValue = blocks[index];

            // The new block must have the same length as the old one, because the offsets are not
            // recomputed.
            if (value.Length != currentValue.Length)
            {
                throw new DimensionMismatchException();
            }

            // The vector is stored by reference, not copied, so later changes to it show through
            // this block vector.
            blocks[index] = value;
        }

        /// <summary>
        /// Forces the object to copy its memory to an exclusively owned mutable state.
        /// </summary>
        public override void CloneData()
        {
            // Replaces every block with its own clone, so this vector no longer shares block
            // memory with any other instance.
            for (var i = 0; i < blocks.Length; i++)
            {
                blocks[i] = blocks[i].Clone();
            }
        }

        /// <summary>
        /// Assigns the value to each element of the vector, overwriting its
        /// current content.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>This vector.</returns>
        public override Vector<T> SetValue(T value)
        {
            for (var i = 0; i < blocks.Length; i++)
            {
                var block = blocks[i].SetValue(value);
            }

            return this;
        }

        /// <summary>
        /// Adds the scaled version of another vector to this instance, overriding
        /// the content of this instance.
        /// </summary>
        /// <param name="factor">The factor by which the other instance is to be multiplied; typically a scalar.</param>
        /// <param name="vector">Another instance.</param>
        /// <returns>The result of the operation: the current instance modified to
        /// contain the sum of the two instances (scaled).</returns>
        public override Vector<T> AddScaledInPlace(T factor, Vector<T> vector)
        {
            CheckArgument.IsNotNull(vector, nameof(vector));
            CheckArgument.IsCompatibleWith(this, vector, nameof(vector));

            // Splitting the other vector at the same boundaries allows each block to be updated
            // from its matching read-only slice.
            var blockVector = CreateBlocked(vector, Intent.ReadOnly);

            for (int i = 0; i < blocks.Length; ++i)
            {
                var result = blocks[i].AddScaledInPlace(factor, blockVector.blocks[i]);
            }

            return this;
        }

        /// <summary>
        /// Sets each element of this instance to its value multiplied by the 
        /// specified factor.
        /// </summary>
        /// <param name="factor">The factor.</param>
        /// <returns>
        /// The operation result (identical to this instance).
        /// </returns>
        public override Vector<T> MultiplyInPlace(T factor)
        {
            // Skip the operation if the factor is 1
            if (Operations<T>.IsOne(factor))
            {
                return this;
            }

            for (int i = 0; i < blocks.Length; i++)
            {
                var result = blocks[i].MultiplyInPlace(factor);
            }

            return this;
        }

        /// <summary>
        /// Computes the dot product of this instance with another.
        /// </summary>
        /// <param name="vector">The vector.</param>
        /// <returns>
        /// A scalar value that is the dot product of the two instances.
        /// </returns>
        public override T DotProduct(Vector<T> vector)
            => base.DotProduct(vector);

        /// <summary>
        /// Returns the index of the maximum element.
        /// </summary>
        /// <returns>
        /// The index of the maximum element of the vector.
        /// </returns>
        public override int MaxIndex()
        {
            // Each block's local maximum is compared against the best value found so far.
            // blocks[0] must exist, which every constructor guarantees for a nonzero length.
            var index = blocks[0].MaxIndex();
            var value = blocks[0].GetValue(index);
            for (int i = 1; i < blocks.Length; i++)
            {
                var blockIndex = blocks[i].MaxIndex();
                var blockValue = blocks[i].GetValue(blockIndex);
                // The comparison is strictly greater, so on ties the earliest block wins.
                if (Operations<T>.GreaterThan(blockValue, value))
                {
                    // Converts the block-local index to a global one. Example: local index 2 in
                    // the block starting at offset 4 gives global index 6.
                    index = offsets[i] + blockIndex;
                    value = blockValue;
                }
            }

            return index;
        }

        /// <summary>
        /// Returns the index of the element with the maximum absolute value.
        /// </summary>
        /// <returns>
        /// The index of the element in the vector having the maximum value.
        /// </returns>
        public override int AbsoluteMaxIndex()
        {
            var index = blocks[0].AbsoluteMaxIndex();
            var value = Operations<T>.Abs(blocks[0].GetValue(index));

            for (int i = 1; i < blocks.Length; i++)
            {
                var blockIndex = blocks[i].AbsoluteMaxIndex();
                var blockValue = Operations<T>.Abs(blocks[i].GetValue(blockIndex));
                // The comparison uses absolute values, and ties keep the earlier block.
                if (Operations<T>.GreaterThan(blockValue, value))
                {
                    index = offsets[i] + blockIndex;
                    value = blockValue;
                }
            }

            return index;
        }

        /// <summary>
        /// Returns the index of the minimum element.
        /// </summary>
        /// <returns>
        /// The index of the minimum element of the vector.
        /// </returns>
        public override int MinIndex()
        {
            var index = blocks[0].MinIndex();
            var value = blocks[0].GetValue(index);
            for (int i = 1; i < blocks.Length; i++)
            {
                var blockIndex = blocks[i].MinIndex();
                var blockValue = blocks[i].GetValue(blockIndex);
                // The comparison is strictly less, so on ties the earliest block wins.
                if (Operations<T>.LessThan(blockValue, value))
                {
                    index = offsets[i] + blockIndex;
                    value = blockValue;
                }
            }

            return index;
        }

        /// <summary>
        /// Returns the index of the element with the absolute minimum value.
        /// </summary>
        /// <returns>
        /// The index of the element with the absolute minimum value.
        /// </returns>
        public override int AbsoluteMinIndex()
        {
            var index = blocks[0].AbsoluteMinIndex();
            var value = Operations<T>.Abs(blocks[0].GetValue(index));
            for (int i = 1; i < blocks.Length; i++)
            {
                var blockIndex = blocks[i].AbsoluteMinIndex();
                var blockValue = Operations<T>.Abs(blocks[i].GetValue(blockIndex));
                // The comparison uses absolute values, and ties keep the earlier block.
                if (Operations<T>.LessThan(blockValue, value))
                {
                    index = offsets[i] + blockIndex;
                    value = blockValue;
                }
            }

            return index;
        }

        /// <summary>
        /// Gets a copy or a view of a contiguous range within the vector.
        /// </summary>
        /// <param name="slice">The range of elements.</param>
        /// <param name="intent">The intent.</param>
        /// <returns>
        /// A vector containing a copy of the elements in the range.
        /// </returns>
        protected override Vector<T> GetSliceCore(Slice slice, Intent intent)
        {
            // Only unit-stride slices are handled block by block. Any other stride is passed to
            // the base implementation.
            if (slice.Stride != 1)
            {
                return base.GetSliceCore(slice, intent);
            }

            int endIndex = slice.End;

            int startBlock = GetBlockIndexAndOffset(slice.Start, out int startIndex);
            int endBlock = GetBlockIndexAndOffset(endIndex, out int endOffset);
            // When both ends fall in the same block, the slice of that one block is returned
            // directly instead of being wrapped in a block vector.
            if (startBlock == endBlock)
            {
                // Entire slice is in one block
                return blocks[startBlock].GetSlice(startIndex, endOffset, slice.Stride,
                    intent);
            }

            // The result has one entry per block touched. The first and last entries are partial
            // slices, and the entries between them are whole blocks.
            var resultBlocks = new Vector<T>[endBlock - startBlock + 1];

            resultBlocks[0] = blocks[startBlock].GetSlice(startIndex, blocks[startBlock].Length - 1, 1, intent);

            switch (intent)
            {
                case Intent.ReadOnlyCopy:
                case Intent.WritableCopy:
                    // With a copy intent, each whole middle block is cloned.
                    for (int i = startBlock + 1; i < endBlock; i++)
                    {
                        resultBlocks[i - startBlock] = blocks[i].Clone();
                    }

                    break;

                case Intent.ReadOnlyView:
                case Intent.WritableView:
                    // With a view intent, each whole middle block is shared with the result. A
                    // copy-on-write block first has its data cloned, so the shared block has
                    // memory of its own.
                    for (int i = startBlock + 1; i < endBlock; i++)
                    {
                        var block = blocks[i];
                        if (block.Attributes.CopyOnWrite)
                        {
                            block.CloneData();
                        }

                        resultBlocks[i - startBlock] = blocks[i];
                    }

                    break;
            }

            // The last partial block runs from local index 0 through endOffset inclusive.
            resultBlocks[resultBlocks.Length - 1] =
                blocks[endBlock].GetSlice(0, endOffset, 1, intent);

            return new BlockVector<T>(resultBlocks);
        }

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<T> AbsCore(Vector<T> result) =>
            ElementwiseOperation<T>(Vector.AbsInto, result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<T> AcosCore(Vector<T> result) =>
            ElementwiseOperation<T>(Vector.AcosInto, result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<T> AcoshCore(Vector<T> result) =>
            ElementwiseOperation<T>(Vector.AcoshInto, result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<T> AsinCore(Vector<T> result) =>
            ElementwiseOperation<T>(Vector.AsinInto, result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<T> AsinhCore(Vector<T> result) =>
            ElementwiseOperation<T>(Vector.AsinhInto, result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<T> AtanCore(Vector<T> result) =>
            ElementwiseOperation<T>(Vector.AtanInto, result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<T> AtanhCore(Vector<T> result) =>
            ElementwiseOperation<T>(Vector.AtanhInto, result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<T> CeilingCore(Vector<T> result) =>
            ElementwiseOperation<T>(Vector.CeilingInto, result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<T> CosCore(Vector<T> result) =>
            ElementwiseOperation<T>(Vector.CosInto, result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<T> CoshCore(Vector<T> result) =>
            ElementwiseOperation<T>(Vector.CoshInto, result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<T> ElementwisePowCore(int exponent, Vector<T> result) =>
            ElementwiseOperation(
                (a, b) => Vector.ElementwisePowInto(a, exponent, b), result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<T> ElementwisePowCore(T exponent, Vector<T> result) =>
            ElementwiseOperation((a, b) =>
                Vector.ElementwisePowInto(a, exponent, b), result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<T> ExpCore(Vector<T> result) =>
            ElementwiseOperation<T>(Vector.ExpInto, result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<T> FloorCore(Vector<T> result) =>
            ElementwiseOperation<T>(Vector.FloorInto, result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<bool> GreaterThanCore(T right, Vector<bool> result) =>
            ElementwiseOperation((a, b) =>
                Vector.GreaterThanInto(a, right, b), result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<bool> GreaterThanOrEqualToCore(
            T right,
            Vector<bool> result) =>
            ElementwiseOperation((a, b) =>
                Vector.GreaterThanOrEqualToInto(a, right, b), result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<bool> LessThanCore(T right, Vector<bool> result) =>
            ElementwiseOperation((a, b) =>
                Vector.LessThanInto(a, right, b), result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<bool> LessThanOrEqualToCore(
            T right,
            Vector<bool> result) =>
            ElementwiseOperation((a, b) =>
                Vector.LessThanOrEqualToInto(a, right, b), result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<T> Log10Core(Vector<T> result) =>
            ElementwiseOperation<T>(Vector.Log10Into,
                result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<T> LogCore(T newBase, Vector<T> result) =>
            ElementwiseOperation((a, b) =>
                Vector.LogInto(a, newBase, b), result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<T> LogCore(Vector<T> result) =>
            ElementwiseOperation<T>(Vector.LogInto, result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<U> MapCore<U>(
            Func<T, U> function,
            Vector<U> result) =>
            ElementwiseOperation((a, b) =>
                Vector.MapInto(function, a, b), result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<T> MaxCore(T value, Vector<T> result) =>
            ElementwiseOperation((a, b) =>
                Vector.MaxInto(a, value, b), result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<T> MinCore(T value, Vector<T> result) =>
            ElementwiseOperation((a, b) =>
                Vector.MinInto(a, value, b), result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<T> MultiplyCore(T value, Vector<T> result) =>
            ElementwiseOperation((a, b) =>
                Vector.MultiplyInto(value, a, b), result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<bool> NotEqualToCore(T right, Vector<bool> result) =>
            ElementwiseOperation((a, b) =>
                Vector.NotEqualToInto(a, right, b), result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<T> ReciprocalCore(Vector<T> result) =>
            ElementwiseOperation<T>(Vector.ReciprocalInto,
                result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<T> SinCore(Vector<T> result) =>
            ElementwiseOperation<T>(Vector.SinInto, result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<T> SinhCore(Vector<T> result) =>
            ElementwiseOperation<T>(Vector.SinhInto, result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<T> SqrtCore(Vector<T> result) =>
            ElementwiseOperation<T>(Vector.SqrtInto, result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<T> SubtractAsLeftCore(T value, Vector<T> result) =>
            ElementwiseOperation((a, b) =>
                Vector.SubtractInto(a, value, b), result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<T> SubtractAsRightCore(T left, Vector<T> result) =>
            ElementwiseOperation((a, b) =>
                Vector.SubtractInto(left, a, b), result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<T> TanCore(Vector<T> result) =>
            ElementwiseOperation<T>(Vector.TanInto, result);

        /// <summary>
        /// Evaluates the operation on a block-by-block basis.
        /// </summary>
        protected override Vector<T> TanhCore(Vector<T> result) =>
            ElementwiseOperation<T>(Vector.TanhInto, result);

        #endregion

        #region Auxilliary methods

        /// <summary>
        /// Returns the elementwise operation evaluated on the blocks.
        /// </summary>
        /// <typeparam name="A">The element type of the result.</typeparam>
        /// <param name="unaryOperation">The unary operation.</param>
        /// <param name="paramResult">Where to store the result.</param>
        /// <returns>The operation result.</returns>
        Vector<A> ElementwiseOperation<A>(
            Func<Vector<T>, Vector<A>, Vector<A>> unaryOperation, Vector<A>? paramResult)
        {
            // The result is built with this vector's offsets, so result block i has the same
            // length as source block i.
            BlockVector<A> typedResult;

            if (paramResult == null)
            {
                // With no result supplied, a new block vector is created with empty blocks, and
                // each one is filled by the operation's return value.
                typedResult = new BlockVector<A>(Length, offsets);
            }
            else
            {
                // With a result supplied, it is split into writable views at the same boundaries,
                // so each block operation writes into the caller's vector.
                typedResult = new BlockVector<A>(paramResult, offsets, Intent.WritableView);
            }

            for (int i = 0; i < blocks.Length; ++i)
            {
                // The block is overwritten with the return value rather than relying only on the
                // in-place write. This is what fills the null blocks when no result was supplied.
                typedResult.blocks[i] = unaryOperation(blocks[i], typedResult.blocks[i]);
            }

            if (paramResult == null)
            {
                return typedResult;
            }
            else
            {
                // The caller's own vector is returned rather than the block wrapper, because the
                // wrapper only holds views into it.
                return paramResult;
            }
        }

        #endregion

        #region implementation of ICloneable

        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>
        /// Returns a copy of this vector.
        /// </summary>
        /// <param name="method">The method to use to make the copy.</param>
        /// <returns>The copy.</returns>
        /// <remarks>
        /// <para>
        /// This method copies all the vector's blocks.
        /// </para>
        /// </remarks>
        public override Vector<T> Clone(CloningMethod method)
        {
            // Each block is cloned with the same cloning method, and a new block vector is built
            // from them. The new vector's offsets are recomputed rather than shared.
            var clonedBlocks = new Vector<T>[blocks.Length];
            for (var i = 0; i < clonedBlocks.Length; i++)
            {
                clonedBlocks[i] = blocks[i].Clone(method);
            }

            return new BlockVector<T>(clonedBlocks);
        }
        #endregion

        #region Enumeration

        /// <summary>
        /// Iterates through the vector elements.
        /// </summary>
        /// <returns>An enumerator.</returns>
        public override IEnumerator<T> GetEnumerator()
        {
            // Yields elements in order, block by block. Each block's enumerator is disposed before
            // moving on to the next block.
            for (int i = 0; i < blocks.Length; i++)
            {
                using (var enumerator = blocks[i].GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        yield return enumerator.Current;
                    }
                }
            }
        }
        #endregion

    }
}
