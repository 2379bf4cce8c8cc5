using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;
using System.Linq.Expressions;
using Extreme;
namespace Extreme.Mathematics.LinearAlgebra
{
    /// <summary>
    /// Represents a vector whose elements are stored in a sequence of blocks.
    /// </summary>
    /// <typeparam name="T">The type of the vector's elements.</typeparam>
    [Serializable]
    public sealed class BlockVector<T> : Vector<T>,
                                         ICloneable,
                                         ISerializable
    {
        private const Boolean debugging = false;

        Int32[] offsets;
        Vector<T>[] blocks;

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockVector{D}"/> class.
        /// </summary>
        /// <param name="info">The <see cref="SerializationInfo"/> instance containing the
        /// information necessary to deserialize this <see cref="BlockVector{T}"/> instance.</param>
        /// <param name="context">The <see cref="StreamingContext"/> object containing the source of the serialized stream
        /// associated with the new <see cref="BlockVector{D}"/> instance.</param>
        private BlockVector(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockVector{T}"/> class
        /// with its elements uninitialized.
        /// </summary>
        /// <param name="length">The length of the block vector.</param>
        public BlockVector(Int32 length) : this(length, DefaultBlockSize) {}

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockVector&lt;T&gt;"/> class
        /// with its elements uninitialized.
        /// </summary>
        /// <param name="length">The length of the block vector.</param>
        /// <param name="blockSize">The size of the individual blocks.</param>
        public BlockVector(Int32 length, Int32 blockSize) : base(length, ArrayAttributes.Default)
        {
            if (blockSize <= 0)
            {
                throw new ArgumentOutOfRangeException(nameof(blockSize));
            }

            // Rounds the block count up so a partial tail block is included, e.g. length 10 with
            // block size 4 gives 3 blocks.
            blocks = new Vector<T>[(Length + blockSize - 1) / blockSize];
            // Holds one more entry than there are blocks: offsets[i] is the start of block i and
            // the last entry equals Length.
            offsets = new Int32[blocks.Length + 1];
            AllocateBlocks(blockSize);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockVector&lt;T&gt;"/> class
        /// with its elements uninitialized.
        /// </summary>
        /// <param name="length">The length of the block vector.</param>
        internal BlockVector(Int32 length, Int32[] offsets) : base(length, ArrayAttributes.IgnoreChecks)
        {
            // The caller must supply offsets starting at 0 and ending at length; the blocks are
            // left null for the caller to fill.
            this.offsets = offsets;
            blocks = new Vector<T>[offsets.Length - 1];
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockVector&lt;T&gt;"/> class based on
        /// the given original vector.
        /// </summary>
        /// <param name="original">The original vector.</param>
        /// <param name="blockSize">The size of the individual blocks.</param>
        /// <param name="intent">The intent of accessing <paramref name="original"/>'s data. Set to <see cref="Intent.ReadOnly"/>
        /// if <paramref name="original"/> should not be modified.</param>
        public BlockVector(Vector<T> original, Int32 blockSize, Intent intent) : base(Vector.ThrowIfNull(original), ArrayAttributes.Default)
        {
            // ThrowIfNull in the base call already rejects null, so this check only repeats it.
            if (original == null) { throw new ArgumentNullException(nameof(original)); }
            if (blockSize <= 0) { throw new ArgumentOutOfRangeException(nameof(blockSize)); }

            blocks = new Vector<T>[(Length + blockSize - 1) / blockSize];
            offsets = new Int32[blocks.Length + 1];

            var start = 0;
            for (int i = 0; i < blocks.Length; i++)
            {
                // Only the last block can be shorter, e.g. length 10 with block size 4 gives
                // slices 0-3, 4-7, 8-9.
                var p = Math.Min(blockSize, Length - start);
                blocks[i] = original.GetSlice(start, start + p - 1, 1, intent);
                offsets[i + 1] = start + p;
                start += blockSize;
            }
        }

        /// <summary>
        /// Splits original along this vector's own offsets, so the result lines up block by block
        /// with this one.
        /// </summary>
        private BlockVector(Vector<T> original, Int32[] offsets, Intent intent) : base(original.Length, ArrayAttributes.Default)
        {
            this.offsets = offsets;
            blocks = new Vector<T>[offsets.Length - 1];

            for (int i = 0; i < blocks.Length; i++)
            {
                blocks[i] = original.GetSlice(offsets[i], offsets[i + 1] - 1, 1, intent);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BlockVector{T}"/> class.
        /// </summary>
        /// <param name="blocks">A variable number of <see cref="Vector{T}"/> instances.</param>
        /// <remarks>
        /// If one or more of the blocks is <c>null</c>,
        /// an <see cref="ArgumentNullException"/> is thrown.
        /// </remarks>
        public BlockVector(params Vector<T>[] blocks) : base(GetLength(blocks), ArrayAttributes.DetermineMutability(GetMaskedMutability(blocks)))
        {
            SetBlocks(blocks);
        }

        #endregion

        /// <summary>
        /// Gets the default block size for newly created instances of <see cref="BlockVector{T}"/>.
        /// </summary>
        public static Int32 DefaultBlockSize
        {
            // On a 64-bit process this is 8*8*64 = 4096 elements; on 32-bit it is 4*4*64 = 1024.
            get { return IntPtr.Size * IntPtr.Size * 64; }
        }

        /// <summary>
        /// Every full block shares one zero-constant vector; only a shorter tail gets its own
        /// instance.
        /// </summary>
        private void AllocateConstantBlocks(Int32 blockSize)
        {
            var constantBlock = Vector.CreateConstant<T>(blockSize, Operations<T>.Zero);
            Vector<T> tailBlock;
            // When the length divides evenly, the tail block is the shared full-size block too.
            var mod = Length % blockSize;
            if (mod == 0)
            {
                tailBlock = constantBlock;
            }
            else
            {
                tailBlock = Vector.CreateConstant<T>(mod, Operations<T>.Zero);
            }

            for (int i = 0; i < blocks.Length - 1; i++)
            {
                blocks[i] = constantBlock;
                offsets[i + 1] = (i + 1) * blockSize;
            }
            blocks[blocks.Length - 1] = tailBlock;
            offsets[offsets.Length - 1] = Length;
        }

        private void AllocateBlocks(Int32 blockSize)
        {
            var remainder = Length;
            var start = 0;
            for (int i = 0; i < blocks.Length; i++)
            {
                var blockLength = Math.Min(remainder, blockSize);

                blocks[i] = Vector.Create<T>(blockLength);

                // Goes negative on the last pass, which is harmless because the loop ends there.
                remainder -= blockSize;

                // Running total, so offsets[i + 1] is the end of block i, e.g. 4, 8, 10.
                offsets[i + 1] = start += blockLength;
            }
        }

        private void SetBlocks(Vector<T>[] blocks)
        {
            offsets = new Int32[blocks.Length + 1];
            var start = 0;
            for (int i = 0; i < blocks.Length; i++)
            {
                offsets[i + 1] = start += blocks[i].Length;
            }
            this.blocks = blocks;
        }

        private BlockVector<T> CreateView(Vector<T> original, Intent intent)
        {
            return new BlockVector<T>(original, offsets, intent);
        }

        #region Utility functions

        private static ArrayMutability GetMaskedMutability(Vector<T>[] blocks)
        {
            // Only reached on a null array, which GetLength has already rejected in the
            // constructor.
            if (blocks == null) return ArrayMutability.Immutable;

            var accessModes = 0;
            for (int i = 0; i < blocks.Length; i++)
            {
                // Mutability flags are ORed over all blocks, so the result carries every flag any
                // block has.
                accessModes |= (Int32)blocks[i].Attributes.Mutability;
            }

            return (ArrayMutability)accessModes;
        }

        private static Int32 GetLength(Vector<T>[] blocks)
        {
            if (blocks == null)
            {
                throw new ArgumentNullException("blocks");
            }
            if (blocks.Length == 0)
            {
                throw new ArgumentException(
                    "A block vector must have at least one block.");
            }

            // Block 0 is read without a null check, so a null first block throws
            // NullReferenceException, not ArgumentException.
            var length = blocks[0].Length;
            var totalLength = length;
            for (int i = 1; i < blocks.Length; i++)
            {
                var block = blocks[i];
                if (block == null)
                {
                    throw new ArgumentException(
                        "One or more of the elements of the 'blocks' array is null.");
                }
                totalLength += block.Length;
            }
            return totalLength;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Ensures the block *may* have the given index.
        /// </summary>
        /// <param name="blockIndex">The index of the block.</param>
        /// <param name="index">The index within the block.</param>
        private Boolean EnsureIndex(Int32 blockIndex, Int32 index)
        {
            // If the block will not allow writing and the vector is copy-on-write, it gets a
            // writable copy of the block.
            if (!blocks[blockIndex].TryEnsureWritable(index))
            {
                if (!Attributes.CopyOnWrite)
                {
                    return false;
                }
                // The block is replaced by a writable copy of its values.
                blocks[blockIndex] = blocks[blockIndex].Clone();
            }
            return true;
        }

        /// <summary>
        /// Ensures the block *may* have the indices in the given range.
        /// </summary>
        /// <param name="blockIndex">The index of the block.</param>
        /// <param name="startIndex">The start index within the block.</param>
        /// <param name="endIndex">The end index within the block.</param>
        private Boolean EnsureRange(Int32 blockIndex, Int32 startIndex, Int32 endIndex)
        {
            if (!blocks[blockIndex].TryEnsureWritable(startIndex, endIndex))
            {
                if (!Attributes.CopyOnWrite)
                {
                    return false;
                }
                blocks[blockIndex] = blocks[blockIndex].Clone();
            }
            return true;
        }

        /// <summary>
        /// Returns a value indicating whether the item at the given index can be
        /// overwritten without regrets.
        /// </summary>
        /// <param name="index">The index of the item.</param>
        public override Boolean TryEnsureWritable(Int32 index)
        {
            if (Attributes.IsReadOnly) return false;

            int internalIndex;
            var blockIndex = GetBlockAndInternalIndex(index, out internalIndex);

            return EnsureIndex(blockIndex, internalIndex);
        }

        /// <summary>
        /// Returns a value indicating whether the items in the given range
        /// can be overwritten without regrets.
        /// </summary>
        /// <param name="startIndex">The start index.</param>
        /// <param name="endIndex">The end index.</param>
        public override Boolean TryEnsureWritable(Int32 startIndex, Int32 endIndex)
        {
            int internalStart;
            var block = GetBlockAndInternalIndex(startIndex, out internalStart);
            int internalEnd;
            var lastBlock = GetBlockAndInternalIndex(endIndex, out internalEnd);

            while (block < lastBlock)
            {
                // Whole blocks before the last one are checked from internalStart up to the block
                // length.
                if (!EnsureRange(block, internalStart, blocks[block].Length))
                {
                    return false;
                }
                block++;
                internalStart = 0;
            }

            // When endIndex is the first element of the final block, internalEnd is 0 and that
            // block is not checked.
            if (internalEnd != 0
                && !blocks[block].TryEnsureWritable(internalStart, internalEnd))
            {
                if (!Attributes.CopyOnWrite)
                {
                    return false;
                }
                blocks[block] = blocks[block].Clone();
            }
            return true;
        }

        /// <summary>
        /// Returns the sum of the values in the vector.
        /// </summary>
        /// <returns>The value of the sum.</returns>
        public override T Sum()
        {
            var sum = Operations<T>.Zero;
            for (int i = 0; i < blocks.Length; i++)
            {
                sum = Operations<T>.Add(sum, blocks[i].Sum());
            }
            return sum;
        }

        /// <summary>
        /// Returns the elements of the vector in an <see cref="Array"/>.
        /// </summary>
        /// <returns>An <see cref="Array"/> with the elements of the vector.</returns>
        /// <remarks>
        /// This method creates a new array and each time it is called. It may be useful, e.g.,
        /// when a vector's elements have to be passed to a routine written in another programming
        /// language.
        /// </remarks>
        public override T[] ToArray()
        {
            var array = new T[Length];
            for (int i = 0; i < blocks.Length; i++)
            {
                blocks[i].CopyTo(array, offsets[i]);
            }
            return array;
        }

        /// <summary>
        /// Gets the index of the block and the index into the block for a 
        /// given absolute index.
        /// </summary>
        /// <param name="index">The absolute index.</param>
        /// <param name="internalIndex">On return, the index into the block.</param>
        /// <returns>The index of the block.</returns>
        private Int32 GetBlockAndInternalIndex(Int32 index, out Int32 internalIndex)
        {
            // Linear scan for the first offset past index, then one step back; offsets[0] is 0, so
            // a valid index stops at b >= 1.
            Int32 b = 0;
            // An index at or beyond Length runs past the end of offsets and throws
            // IndexOutOfRangeException.
            for (; index >= offsets[b]; b++)
            {
            }
            b--;
            // Example: offsets 0,4,8,10 and index 9 give block 2 and internal index 1.
            internalIndex = index - offsets[b];
            return b;
        }

        private Vector<T> GetBlockForIndex(Int32 index, out Int32 internalIndex)
        {
            var i = GetBlockAndInternalIndex(index, out internalIndex);
            return blocks[i];
        }

        /// <summary>
        /// Determines whether an element in the vector may be overwritten safely.
        /// </summary>
        /// <param name="index">The zero-based index of the element to check.</param>
        /// <returns>
        /// <see langword="true"/> if the element at the given <paramref name="index"/> may be overwritten
        /// safely; <see langword="false"/> otherwise.
        /// </returns>
        public override Boolean IsElementWritable(Int32 index)
        {
            if (index < 0 || index >= Length)
            {
                return false;
            }
            // Find out which block this element belongs to.
            Int32 internalIndex;
            var block = GetBlockForIndex(index, out internalIndex);
            return block.IsElementWritable(internalIndex);
        }

        /// <summary>
        /// Returns the <typeparamref name="T"/> value at given position in the vector.
        /// </summary>
        /// <param name="index">The zero-based index of the element.</param>
        public override T GetValue(Int32 index)
        {
            Int32 internalIndex;
            var block = GetBlockForIndex(index, out internalIndex);
            return block[internalIndex];
        }

        /// <summary>
        /// Sets the element at the given index in the vector to the specified value.
        /// </summary>
        /// <param name="value">The value to set an element to.</param>
        /// <param name="index">The zero-based index of the element.</param>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// <paramref name="index"/> is outside of the valid range.
        /// </exception>
        public override void SetValue(T value, Int32 index)
        {
            if (Attributes.IsReadOnly)
            {
                throw new ComponentReadOnlyException();
            }

            Int32 internalIndex;
            var block = GetBlockForIndex(index, out internalIndex);
            // Writes straight to the block, so a block shared with another vector changes there
            // too; no copy-on-write check is made here.
            block.SetValue(value, internalIndex);
        }

        /// <summary>
        /// Returns the block at the specified index.
        /// </summary>
        /// <param name="index">The index of the block.</param>
        public Vector<T> GetBlock(Int32 index)
        {
            if (index < 0 || index >= blocks.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }
            return blocks[index];
        }

        /// <summary>
        /// Sets the block at the given index.
        /// </summary>
        /// <param name="value">The new block.</param>
        /// <param name="index">The index of the block.</param>
        public void SetBlock(Vector<T> value, Int32 index)
        {
            if (Attributes.IsReadOnly)
            {
                throw new ComponentReadOnlyException();
            }
            if (index < 0 || index >= blocks.Length)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }
            var oldBlock = blocks[index];
            // Replacement blocks must match the old length, so offsets stay valid without being
            // recomputed.
            if (value.Length != oldBlock.Length)
            {
                throw new DimensionMismatchException();
            }
            blocks[index] = value;
        }

        public override void CloneData()
        {
            for (int i = 0; i < blocks.Length; i++)
            {
                // Gives each block its own copy of its data so writes no longer reach shared
                // storage.
                blocks[i] = blocks[i].Clone();
            }
        }

        /// <summary>
        /// Sets all entries in the vector to <paramref name="value"/>.
        /// </summary>
        /// <param name="value">The value to set the entries to.</param>
        /// <returns>A reference to the vector.</returns>
        public override Vector<T> SetValue(T value)
        {
            for (int i = 0; i < blocks.Length; i++)
            {
                blocks[i].SetValue(value);
            }
            return this;
        }
        
        #region Algebraic operations

        /// <summary>
        /// Adds a scaled copy of to this instance using in-place operations.
        /// </summary>
        /// <param name="factor">The scalar factor by which <paramref name="vector"/> is multiplied.</param>
        /// <param name="vector">The vector that is scaled and added to this instance.</param>
        /// <returns>A reference to this instance, after the operation has completed.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="vector"/> is <see langword="null"/>.</exception>
        /// <exception cref="DimensionMismatchException">The length of the vector does not equal the
        /// length of <paramref name="vector"/>.</exception>
        public override Vector<T> AddScaledInPlace(T factor, Vector<T> vector)
        {
            ThrowIfNull(vector, nameof(vector));
            RequireSameDimensions(vector);

            // Splits the argument on this vector's block boundaries, so each block is paired with
            // a same-length piece.
            var vec = CreateView(vector, Intent.ReadOnly);
            for (int i = 0; i < blocks.Length; i++)
            {
                blocks[i].AddScaledInPlace(factor, vec.blocks[i]);
            }
            return this;
        }

        public override Vector<T> MultiplyInPlace(T factor)
        {
            // Multiplying by one would change nothing, so the loop is skipped.
            if (Operations<T>.IsOne(factor)) return this;

            for (int i = 0; i < blocks.Length; i++)
            {
                var r = blocks[i].MultiplyInPlace(factor);
            }
            return this;
        }

        /// <summary>
        /// Returns the dot product of this instance and another <see cref="Vector&lt;T&gt;" />.
        /// </summary>
        /// <param name="vector">A <see cref="Vector&lt;T&gt;" />.</param>
        /// <returns>A <typeparamref name="T"/> that equals the dot product of this instance and <paramref name="vector"/>.</returns>
        public override T DotProduct(Vector<T> vector)
        {
            return base.DotProduct(vector);
        }

        public override Int32 MaxIndex()
        {
            // Each block's local winner is compared; an earlier block wins ties because only a
            // strictly greater value replaces it.
            var maxInd = blocks[0].MaxIndex();
            var maxVal = blocks[0][maxInd];
            for (int i = 1; i < blocks.Length; i++)
            {
                var ind = blocks[i].MaxIndex();
                var val = blocks[i][ind];
                if (Operations<T>.GreaterThan(val, maxVal))
                {
                    // Turns the block-local index into an absolute one by adding the block's start
                    // offset.
                    maxInd = offsets[i] + ind;
                    maxVal = val;
                }
            }
            return maxInd;
        }

        public override Int32 AbsoluteMaxIndex()
        {
            var maxInd = blocks[0].AbsoluteMaxIndex();
            var maxVal = Operations<T>.Abs(blocks[0][maxInd]);
            for (int i = 1; i < blocks.Length; i++)
            {
                var ind = blocks[i].AbsoluteMaxIndex();
                var val = Operations<T>.Abs(blocks[i][ind]);
                if (Operations<T>.GreaterThan(val, maxVal))
                {
                    maxInd = offsets[i] + ind;
                    maxVal = val;
                }
            }
            return maxInd;
        }

        public override Int32 MinIndex()
        {
            var minInd = blocks[0].MinIndex();
            var minVal = blocks[0][minInd];
            for (int i = 1; i < blocks.Length; i++)
            {
                var ind = blocks[i].MinIndex();
                var val = blocks[i][ind];
                if (Operations<T>.LessThan(val, minVal))
                {
                    minInd = offsets[i] + ind;
                    minVal = val;
                }
            }
            return minInd;
        }

        public override Int32 AbsoluteMinIndex()
        {
            var minInd = blocks[0].AbsoluteMinIndex();
            var minVal = Operations<T>.Abs(blocks[0][minInd]);
            for (int i = 1; i < blocks.Length; i++)
            {
                var ind = blocks[i].AbsoluteMinIndex();
                var val = Operations<T>.Abs(blocks[i][ind]);
                if (Operations<T>.LessThan(val, minVal))
                {
                    minInd = offsets[i] + ind;
                    minVal = val;
                }
            }
            return minInd;
        }

        protected override Vector<T> GetSliceCore(Slice slice, Intent intent)
        {
            // Check if the stride is anything but 1
            if (slice.Stride != 1)
            {
                // Strided slices go to the base implementation; only contiguous slices map onto
                // blocks.
                return base.GetSliceCore(slice, intent); // defer calculation.
            }
            var end = slice.End;
            Int32 startBlockRow, lastBlockRow;
            var startBlock = GetBlockAndInternalIndex(slice.Start, out startBlockRow);
            var lastBlock = GetBlockAndInternalIndex(end, out lastBlockRow);
            // A slice inside one block is returned as that block's own slice, not wrapped in a
            // BlockVector.
            if (startBlock == lastBlock)
            {
                return blocks[startBlock].GetSlice(startBlockRow, lastBlockRow, slice.Stride, intent);
            }
            
            var newBlocks = new Vector<T>[lastBlock - startBlock + 1];
            newBlocks[0] = blocks[startBlock].GetSlice(startBlockRow, blocks[startBlock].Length - 1, 1, intent);
            switch (intent)
            {
                case Intent.ReadOnlyCopy:
                case Intent.WritableCopy:
                    // Inner blocks are copied whole for copy intents; the two end blocks are
                    // sliced with the caller's intent.
                    for (int i = startBlock + 1; i < lastBlock; i++)
                    {
                        newBlocks[i - startBlock] = blocks[i].Clone();
                    }
                    break;
                case Intent.ReadOnlyView:
                case Intent.WritableView:
                    for (int i = startBlock + 1; i < lastBlock; i++)
                    {
                        var b = blocks[i];
                        // A shared copy-on-write inner block gets its own data first, so the view
                        // and this vector both point to the same independent block.
                        if (b.Attributes.CopyOnWrite)
                        {
                            b.CloneData();
                        }
                        newBlocks[i - startBlock] = blocks[i];
                    }
                    break;
            }
            newBlocks[newBlocks.Length - 1] = blocks[lastBlock].GetSlice(0, lastBlockRow, 1, intent);
            return new BlockVector<T>(newBlocks);
        }

        protected override Vector<T> AbsCore(Vector<T> result)
        {
            return PerformOperation(Vector.AbsInto, result);
        }

        protected override Vector<T> AcosCore(Vector<T> result)
        {
            return PerformOperation(Vector.AcosInto, result);
        }

        protected override Vector<T> AcoshCore(Vector<T> result)
        {
            return PerformOperation(Vector.AcoshInto, result);
        }

        protected override Vector<T> AsinCore(Vector<T> result)
        {
            return PerformOperation(Vector.AsinInto, result);
        }

        protected override Vector<T> AsinhCore(Vector<T> result)
        {
            return PerformOperation(Vector.AsinhInto, result);
        }

        protected override Vector<T> AtanCore(Vector<T> result)
        {
            return PerformOperation(Vector.AtanInto, result);
        }

        protected override Vector<T> AtanhCore(Vector<T> result)
        {
            return PerformOperation(Vector.AtanhInto, result);
        }

        protected override Vector<T> CeilingCore(Vector<T> result)
        {
            return PerformOperation(Vector.CeilingInto, result);
        }

        protected override Vector<T> CosCore(Vector<T> result)
        {
            return PerformOperation(Vector.CosInto, result);
        }

        protected override Vector<T> CoshCore(Vector<T> result)
        {
            return PerformOperation(Vector.CoshInto, result);
        }

        protected override Vector<T> ElementwisePowCore(Int32 exponent, Vector<T> result)
        {
            return PerformOperation((vec, vec2) => Vector.ElementwisePowInto(vec, exponent, vec2), result);
        }

        protected override Vector<T> ElementwisePowCore(T exponent, Vector<T> result)
        {
            return PerformOperation((vec, vec2) => Vector.ElementwisePowInto(vec, exponent, vec2), result);
        }

        protected override Vector<T> ExpCore(Vector<T> result)
        {
            return PerformOperation(Vector.ExpInto, result);
        }

        protected override Vector<T> FloorCore(Vector<T> result)
        {
            return PerformOperation(Vector.FloorInto, result);
        }

        protected override Vector<Boolean> GreaterThanCore(T right, Vector<Boolean> result)
        {
            return PerformOperation((vec, vec2) => Vector.GreaterThanInto(vec, right, vec2), result);
        }

        protected override Vector<Boolean> GreaterThanOrEqualToCore(T right, Vector<Boolean> result)
        {
            return PerformOperation((vec, vec2) => Vector.GreaterThanOrEqualToInto(vec, right, vec2), result);
        }

        protected override Vector<Boolean> LessThanCore(T right, Vector<Boolean> result)
        {
            return PerformOperation((vec, vec2) => Vector.LessThanInto(vec, right, vec2), result);
        }

        protected override Vector<Boolean> LessThanOrEqualToCore(T right, Vector<Boolean> result)
        {
            return PerformOperation((vec, vec2) => Vector.LessThanOrEqualToInto(vec, right, vec2), result);
        }

        protected override Vector<T> Log10Core(Vector<T> result)
        {
            return PerformOperation(Vector.Log10Into, result);
        }

        protected override Vector<T> LogCore(T newBase, Vector<T> result)
        {
            return PerformOperation((vec, vec2) => Vector.LogInto(vec, newBase, vec2), result);
        }

        protected override Vector<T> LogCore(Vector<T> result)
        {
            return PerformOperation(Vector.LogInto, result);
        }

        protected override Vector<U> MapCore<U>(Func<T, U> function, Vector<U> result)
        {
            return PerformOperation((vec, vec2) => Vector.MapInto(function, vec, vec2), result);
        }

        protected override Vector<T> MaxCore(T value, Vector<T> result)
        {
            return PerformOperation((vec, vec2) => Vector.MaxInto(vec, value, vec2), result);
        }

        protected override Vector<T> MinCore(T value, Vector<T> result)
        {
            return PerformOperation((vec, vec2) => Vector.MinInto(vec, value, vec2), result);
        }

        protected override Vector<T> MultiplyCore(T value, Vector<T> result)
        {
            return PerformOperation((vec, vec2) => Vector.MultiplyInto(value, vec, vec2), result);
        }

        protected override Vector<Boolean> NotEqualToCore(T right, Vector<Boolean> result)
        {
            return PerformOperation((vec, vec2) => Vector.NotEqualToInto(vec, right, vec2), result);
        }

        protected override Vector<T> ReciprocalCore(Vector<T> result)
        {
            return PerformOperation(Vector.ReciprocalInto, result);
        }

        protected override Vector<T> SinCore(Vector<T> result)
        {
            return PerformOperation(Vector.SinInto, result);
        }

        protected override Vector<T> SinhCore(Vector<T> result)
        {
            return PerformOperation(Vector.SinhInto, result);
        }

        protected override Vector<T> SqrtCore(Vector<T> result)
        {
            return PerformOperation(Vector.SqrtInto, result);
        }

        protected override Vector<T> SubtractAsLeftCore(T value, Vector<T> result)
        {
            return PerformOperation((vec, vec2) => Vector.SubtractInto(vec, value, vec2), result);
        }

        protected override Vector<T> SubtractAsRightCore(T left, Vector<T> result)
        {
            return PerformOperation((vec, vec2) => Vector.SubtractInto(left, vec, vec2), result);
        }

        protected override Vector<T> TanCore(Vector<T> result)
        {
            return PerformOperation(Vector.TanInto, result);
        }

        protected override Vector<T> TanhCore(Vector<T> result)
        {
            return PerformOperation(Vector.TanhInto, result);
        }

        private Vector<U> PerformOperation<U>(Func<Vector<T>, Vector<U>, Vector<U>> func, Vector<U> result)
        {
            BlockVector<U> blockResult;
            if (result == null)
            {
                // A new result is built from this vector's offsets, so its block i always matches
                // block i here in length.
                blockResult = new BlockVector<U>(Length, offsets);
            }
            else
            {
                // A caller-supplied result is split into writable views with the same boundaries,
                // so results are written into its storage.
                blockResult = new BlockVector<U>(result, offsets, Intent.WritableView);
            }

            for (int i = 0; i < blocks.Length; i++)
            {
                // The returned vector is stored because an Into call may return a different vector
                // from the one it was given.
                blockResult.blocks[i] = func(blocks[i], blockResult.blocks[i]);
            }
            // With a caller result, that same object is returned; the block wrapper was only used
            // for writing into it.
            if (result == null) return blockResult;
            return result;
        }
        #endregion

        #region ICloneable Members

        object ICloneable.Clone()
        {
            return Clone();
        }
        #endregion

        public override Vector<T> Clone(CloningMethod method)
        {
            var blocks = new Vector<T>[this.blocks.Length];
            for (int i = 0; i < blocks.Length; i++)
            {
                blocks[i] = this.blocks[i].Clone(method);
            }
            // Rebuilding from cloned blocks recomputes offsets, so they match this vector's
            // offsets.
            return new BlockVector<T>(blocks);
        }

        #endregion

        #region IEnumerable<T> Members

        /// <summary>
        /// Returns an enumerator that iterates through the elements of the instance.
        /// </summary>
        /// <returns>An enumerator.</returns>
        public override IEnumerator<T> GetEnumerator()
        {
            for (var i = 0; i < blocks.Length; i++)
            {
                // Elements are yielded block by block in order, so the sequence matches index
                // order.
                using (var enumerator = blocks[i].GetEnumerator())
                {
                    while (enumerator.MoveNext())
                    {
                        var current = enumerator.Current;
                        yield return current;
                    }
                }
            }
        }

        #endregion
    }
}
