namespace Extreme.Mathematics.LinearAlgebra.Implementation
{
    // The one-letter LAPACK codes of the option enums, under the names the ports call them by.
    public sealed partial class ManagedLapack
    {
        public static char ToChar(TransposeOperation trans) { return Encode(trans); }
        public static char ToChar(MatrixTriangle storedTriangle) { return Encode(storedTriangle); }
        public static char ToChar(MatrixDiagonal diag) { return Encode(diag); }
        public static char ToChar(MatrixOperationSide side) { return Encode(side); }
        public static char GG(TransposeOperation trans) { return Encode(trans); }
        public static char GG(MatrixTriangle storedTriangle) { return Encode(storedTriangle); }
        public static char GG(MatrixOperationSide side) { return Encode(side); }
        public static char EG(TransposeOperation trans) { return Encode(trans); }
        public static char EG(MatrixTriangle storedTriangle) { return Encode(storedTriangle); }
        public static char EG(MatrixOperationSide side) { return Encode(side); }
    }
}
