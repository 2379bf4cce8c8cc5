using System;

namespace Extreme.Mathematics
{
    /// <summary>
    /// Flags that describe the structure, storage and mutability of a vector or matrix. The low
    /// byte holds the <see cref="MatrixStructure"/> bits and 0xF0000 the <see cref="ArrayMutability"/> bits.
    /// </summary>
    [Serializable]
    public struct ArrayAttributes : IEquatable<ArrayAttributes>
    {
        const int StructureMask = 0xFF, MutabilityMask = 0xF0000, MutableValuesBit = 0x20000;
        readonly int value;

        ArrayAttributes(int value) { this.value = value; }

        public static readonly ArrayAttributes None = new ArrayAttributes(0);
        public static readonly ArrayAttributes Full = new ArrayAttributes((int)MatrixStructure.Full);
        public static readonly ArrayAttributes Symmetric = new ArrayAttributes((int)MatrixStructure.Symmetric);
        public static readonly ArrayAttributes Hermitian = new ArrayAttributes((int)MatrixStructure.Hermitian);
        public static readonly ArrayAttributes UnitDiagonal = new ArrayAttributes(0x100);
        public static readonly ArrayAttributes StoredInUpperTriangle = new ArrayAttributes(0x200);
        public static readonly ArrayAttributes StoredInLowerTriangle = new ArrayAttributes(0x400);
        public static readonly ArrayAttributes Transposed = new ArrayAttributes(0x1000);
        public static readonly ArrayAttributes Conjugated = new ArrayAttributes(0x2000);
        public static readonly ArrayAttributes TransformMask = new ArrayAttributes(0x3000);
        public static readonly ArrayAttributes RowMajor = new ArrayAttributes(0x4000);
        public static readonly ArrayAttributes Sparse = new ArrayAttributes(0x100000);
        public static readonly ArrayAttributes IsSparse = Sparse;
        public static readonly ArrayAttributes Strided = new ArrayAttributes(0x200000);
        public static readonly ArrayAttributes HasMissingValues = new ArrayAttributes(0x400000);
        public static readonly ArrayAttributes CheckMissingValues = new ArrayAttributes(0x800000);
        public static readonly ArrayAttributes OwnsData = new ArrayAttributes(0x1000000);
        public static readonly ArrayAttributes IgnoreChecks = new ArrayAttributes(0x2000000);
        /// <summary>The data is shared with another array and is copied before it is first written.</summary>
        public static readonly ArrayAttributes CopyOnWriteFlag = new ArrayAttributes(0x4000000);
        /// <summary>Values may change, missing values are checked.</summary>
        public static readonly ArrayAttributes Default = new ArrayAttributes((int)ArrayMutability.MutableValues | 0x800000);
        public static readonly ArrayAttributes ReadOnlyDefault = new ArrayAttributes((int)ArrayMutability.Immutable | 0x800000);

        bool Has(ArrayAttributes flag) { return (value & flag.value) == flag.value; }

        public bool IsUnitDiagonal { get { return Has(UnitDiagonal); } }
        public bool IsTransposed { get { return Has(Transposed); } }
        public bool IsStoredInUpperTriangle { get { return Has(StoredInUpperTriangle); } }
        public bool CheckForMissingValues { get { return Has(CheckMissingValues); } }
        public bool CopyOnWrite { get { return Has(CopyOnWriteFlag); } }
        public bool IsReadOnly { get { return (value & MutableValuesBit) == 0; } }
        public ArrayMutability Mutability { get { return (ArrayMutability)(value & MutabilityMask); } }
        public MatrixStructure Structure { get { return (MatrixStructure)(value & StructureMask); } }
        public MatrixDiagonal MatrixDiagonal { get { return IsUnitDiagonal ? Mathematics.MatrixDiagonal.UnitDiagonal : Mathematics.MatrixDiagonal.NonUnitDiagonal; } }
        public MatrixElementOrder ElementOrder { get { return Has(RowMajor) ? MatrixElementOrder.RowMajor : MatrixElementOrder.ColumnMajor; } }

        /// <summary>The triangle that holds the values: Both when neither storage flag is set.</summary>
        public MatrixTriangle StoredTriangle
        {
            get { return IsStoredInUpperTriangle ? MatrixTriangle.Upper : Has(StoredInLowerTriangle) ? MatrixTriangle.Lower : MatrixTriangle.Both; }
        }

        public MatrixTriangle StorageTriangle { get { return StoredTriangle; } }

        /// <summary>The transpose/conjugate flags as a transpose operation.</summary>
        public TransposeOperation TransposeOperation
        {
            get { return (TransposeOperation)((IsTransposed ? 1 : 0) | (Has(Conjugated) ? 2 : 0)); }
        }

        public ArrayAttributes WithCheckForMissingValue(bool check)
        {
            return check ? this | CheckMissingValues : this & ~CheckMissingValues;
        }

        #region Factories

        public static ArrayAttributes FromStructure(MatrixStructure structure) { return new ArrayAttributes((int)structure & StructureMask); }
        public static ArrayAttributes Create(MatrixStructure structure) { return FromStructure(structure); }
        public static ArrayAttributes GetStructureAttribute(MatrixStructure structure) { return FromStructure(structure); }

        /// <summary>The structure of a triangular matrix: Both gives a full matrix.</summary>
        public static ArrayAttributes FromTriangle(MatrixTriangle triangle)
        {
            return FromStructure(triangle == MatrixTriangle.Upper ? MatrixStructure.UpperTriangular
                : triangle == MatrixTriangle.Lower ? MatrixStructure.LowerTriangular : MatrixStructure.Full);
        }

        public static ArrayAttributes Create(MatrixTriangle triangle) { return FromTriangle(triangle); }
        public static ArrayAttributes GetStructureAttribute(MatrixTriangle triangle) { return FromTriangle(triangle); }

        public static ArrayAttributes FromTriangle(MatrixTriangle triangle, MatrixDiagonal diagonal)
        {
            return FromTriangle(triangle) | FromStoredTriangle(triangle) | (diagonal == Mathematics.MatrixDiagonal.UnitDiagonal ? UnitDiagonal : None);
        }

        public static ArrayAttributes FromTriangle(MatrixTriangle triangle, MatrixDiagonal diagonal, MatrixElementOrder order)
        {
            return FromTriangle(triangle, diagonal) | O(order);
        }

        public static ArrayAttributes Create(MatrixTriangle triangle, MatrixDiagonal diagonal) { return FromTriangle(triangle, diagonal); }
        public static ArrayAttributes Create(MatrixTriangle triangle, MatrixDiagonal diagonal, MatrixElementOrder order) { return FromTriangle(triangle, diagonal, order); }
        public static ArrayAttributes FromTriangleAndDiagonal(MatrixTriangle triangle, MatrixDiagonal diagonal) { return FromTriangle(triangle, diagonal); }
        public static ArrayAttributes FromTriangleAndDiagonalAndOrder(MatrixTriangle triangle, MatrixDiagonal diagonal, MatrixElementOrder order) { return FromTriangle(triangle, diagonal, order); }
        public static ArrayAttributes GetStorageAttribute(MatrixTriangle triangle, MatrixDiagonal diagonal) { return FromTriangle(triangle, diagonal); }
        public static ArrayAttributes GetStorageAttribute(MatrixTriangle triangle, MatrixDiagonal diagonal, MatrixElementOrder order) { return FromTriangle(triangle, diagonal, order); }

        /// <summary>The flag for the triangle that holds the values of a symmetric or triangular matrix.</summary>
        public static ArrayAttributes FromStoredTriangle(MatrixTriangle triangle)
        {
            return triangle == MatrixTriangle.Upper ? StoredInUpperTriangle : triangle == MatrixTriangle.Lower ? StoredInLowerTriangle : None;
        }

        public static ArrayAttributes FromStorageTriangle(MatrixTriangle triangle) { return FromStoredTriangle(triangle); }
        public static ArrayAttributes GetStorageAttribute(MatrixTriangle triangle) { return FromStoredTriangle(triangle); }
        internal static ArrayAttributes V(MatrixTriangle triangle) { return FromStoredTriangle(triangle); }
        internal static ArrayAttributes Z(MatrixTriangle triangle) { return FromStoredTriangle(triangle); }

        internal static ArrayAttributes O(MatrixElementOrder order) { return order == MatrixElementOrder.RowMajor ? RowMajor : None; }
        internal static ArrayAttributes O(ArrayMutability mutability) { return FromMutability(mutability); }

        public static ArrayAttributes FromMutability(ArrayMutability mutability) { return new ArrayAttributes((int)mutability & MutabilityMask); }
        public static ArrayAttributes FromArrayMutability(ArrayMutability mutability) { return FromMutability(mutability); }
        public static ArrayAttributes GetMutabilityAttribute(ArrayMutability mutability) { return FromMutability(mutability); }

        /// <summary>The mutability without the right to change the structure or size.</summary>
        public static ArrayAttributes RemoveStructureMutability(ArrayMutability mutability)
        {
            return FromMutability(mutability & ArrayMutability.MutableValues) | CheckMissingValues;
        }

        /// <summary>Attributes of an array with no particular structure and the given mutability.</summary>
        public static ArrayAttributes NonSpecific(ArrayMutability mutability) { return FromMutability(mutability) | CheckMissingValues; }
        public static ArrayAttributes DetermineMutability(ArrayMutability mutability) { return NonSpecific(mutability); }

        #endregion

        public static ArrayAttributes operator |(ArrayAttributes a, ArrayAttributes b) { return new ArrayAttributes(a.value | b.value); }
        public static ArrayAttributes operator &(ArrayAttributes a, ArrayAttributes b) { return new ArrayAttributes(a.value & b.value); }
        public static ArrayAttributes operator ^(ArrayAttributes a, ArrayAttributes b) { return new ArrayAttributes(a.value ^ b.value); }
        public static ArrayAttributes operator ~(ArrayAttributes a) { return new ArrayAttributes(~a.value); }
        public static bool operator ==(ArrayAttributes a, ArrayAttributes b) { return a.value == b.value; }
        public static bool operator !=(ArrayAttributes a, ArrayAttributes b) { return a.value != b.value; }
        public static explicit operator ArrayAttributes(int value) { return new ArrayAttributes(value); }
        public static explicit operator int(ArrayAttributes a) { return a.value; }

        public bool Equals(ArrayAttributes other) { return value == other.value; }
        public override bool Equals(object obj) { return obj is ArrayAttributes a && a.value == value; }
        public override int GetHashCode() { return value; }
        public override string ToString() { return "0x" + value.ToString("X"); }
    }
}
