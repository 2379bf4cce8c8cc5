/*
 * Computes eigenvalues of an upper Hessenberg block by a double-shift QR iteration, plus helpers
 * used around it: one fills a matrix region with an off-diagonal value and a diagonal value, one
 * builds the triangular factor of a block of reflectors, one keeps a scaled running sum of
 * squares, and one computes a matrix norm. The QR routine works in place on H, writing eigenvalues
 * to WR and WI, and can also update ZM with the same transformations. The norm routine's Frobenius
 * branch calls the scaled-sum-of-squares routine.
 */
using System;
using System.Linq;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Statistics;
using Extreme.Mathematics;
using Extreme.Collections;
using Extreme.Mathematics.Optimization;
using Extreme.Mathematics.SpecialFunctions;

namespace Extreme
{
	partial class FUB
	{
	
	
public static void Z(bool JOB, bool FLAG, int L, int IUP, int ILO, Array2D<float> H, Array1D<float> WR, Array1D<float> WI, int ILOZ, int IHIZ, Array2D<float> ZM, out int INFO)
{LinearAlgebraOperations<float> LA = CoreImplementations<float>.LinearAlgebra;

float W = 0;
float X = 0;
float Y = 0;
float XMIN = 0;
float _Z = 0;
float _S = 0;
float T = 0;
float V = 0;
float RTDISC = 0;
float CS = 0;
float DISCRI = 0;
float AVE = 0;
float H21 = 0;
float SN = 0;
float SUM = 0;
float TR = 0;
float TST1 = 0;
float RT1R = 0;
float RT2R = 0;
float H10 = 0;
float RT1I = 0;
float RT2I = 0;
float AA = 0;
int ITS = 0;
int J = 0;
int K = 0;
int KB = 0;
int M = 0;
int M0 = 0;
int S = 0;
int EN = 0;
int IT = 0;
int I1 = 0;
int I2 = 0;
int NH = 0;
int NR = 0;
int NZ = 0;
Array1D<float> SNC=new Array1D<float> ( 3 );
		{INFO=0;
// With L zero there is nothing to do and INFO stays 0.
if ((L==0))
{return;
}
if ((IUP==ILO))
{WR[IUP-1]=H[IUP-1,IUP-1];
WI[IUP-1]=0;
return;
}
// Clears the entries two and three rows below the diagonal inside the active block, so the sweeps
// see pure Hessenberg form at the start.
for ( J=IUP-1 ; J<=ILO-4;J++ )
{H[J+2,J]=0;
H[J+3,J]=0;
}
if ((IUP<=ILO-2))
{H[ILO-1,ILO-3]=0;
}
NH=ILO-IUP+1;
NZ=IHIZ-ILOZ+1;
AA = O("SAFE MINIMUM");
SN = 1/AA;
O(ref AA,ref SN);
TST1 = O("PRECISION");
// H10 is the absolute floor below which a subdiagonal entry counts as negligible; it grows with
// the block size NH.
H10 = AA*(NH/TST1);
// With JOB set, row and column updates cover the whole matrix, columns 0 to L; otherwise I1 and I2
// are narrowed to the active window on each sweep.
if ((JOB))
{I1=0;
I2=L;
}
// Iteration budget per deflation, for example NH=4 gives 300 and NH=50 gives 1500.
ITS = 30*Math.Max(10,NH);
 EN=ILO-1;
// EN is the 0-based bottom row of the unconverged part; each pass splits off a 1x1 or 2x2 block at
// the bottom and moves EN above it.
while ((EN+1>=IUP))
{S=IUP-1;
for ( IT=0;IT<=ITS;IT++ )
{for ( KB=EN ; KB>= S+ 1 ; KB-- )
{if ((Math.Abs(H[KB,KB-1])<=H10))
{break;
}SUM = Math.Abs(H[KB-1,KB-1])+Math.Abs(H[KB,KB]);
if ((SUM==0))
{if ((KB+ -1>=IUP))
{SUM = SUM + Math.Abs(H[KB-1,KB+ -2]);
}
if ((KB+2<=ILO))
{SUM = SUM + Math.Abs(H[KB+1,KB]);
}
}
if ((Math.Abs(H[KB,KB-1])<=TST1*SUM))
{X = Math.Max(Math.Abs(H[KB,KB-1]),Math.Abs(H[KB-1,KB]));
XMIN = Math.Min(Math.Abs(H[KB,KB-1]),Math.Abs(H[KB-1,KB]));
W = Math.Max(Math.Abs(H[KB,KB]),Math.Abs(H[KB-1,KB-1]-H[KB,KB]));
Y = Math.Min(Math.Abs(H[KB,KB]),Math.Abs(H[KB-1,KB-1]-H[KB,KB]));
TR = W+X;
// Relative test that also weighs the neighbouring diagonal and off-diagonal sizes, so small
// entries are kept when they still matter.
if ((XMIN*(X/TR)<=Math.Max(H10,TST1*(Y*(W/TR)))))
{break;
}
}
}
S = KB;
if ((S+1>IUP))
{H[S,S-1]=0;
}
// A block of one or two rows has split off, so the loop leaves to extract its eigenvalues.
if ((S+1>=EN))
{break;
}
if ((!JOB))
{I1 = S;
I2 = EN+1;
}
// On iterations 10 and 20, ad hoc shifts built from subdiagonal sizes replace the usual ones, to
// break cycles that do not converge.
if ((IT==10))
{TR = Math.Abs(H[S+1,S])+Math.Abs(H[S+2,S+1]);
_S = 0.75F*TR+H[S,S];
_Z = -0.4375F*TR;
T = TR;
V = _S;
}
else if ((IT==20))
{TR = Math.Abs(H[EN,EN-1])+Math.Abs(H[EN-1,EN+ -2]);
_S = 0.75F*TR+H[EN,EN];
_Z = -0.4375F*TR;
T = TR;
V = _S;
}
else
{_S = H[EN-1,EN-1];
T = H[EN,EN-1];
_Z = H[EN-1,EN];
V = H[EN,EN];
}
// The trailing 2x2 values are divided by TR before the discriminant is formed, so squaring them
// cannot overflow; roots are scaled back by TR.
TR = Math.Abs(_S)+Math.Abs(_Z)+Math.Abs(T)+Math.Abs(V);
if ((TR==0))
{RT1R = 0;
RT1I = 0;
RT2R = 0;
RT2I = 0;
}
else
{_S = _S/TR;
T = T/TR;
_Z = _Z/TR;
V = V/TR;
AVE = (_S+V)/2;
DISCRI = (_S-AVE)*(V-AVE)-_Z*T;
RTDISC = (float)Math.Sqrt(Math.Abs(DISCRI));
// For the block [[s,z],[t,v]], DISCRI equals minus ((s-v)/2)^2 minus zt, so a non-negative value
// means a complex conjugate pair of shifts.
if ((DISCRI>=0))
{RT1R = AVE*TR;
RT2R = RT1R;
RT1I = RTDISC*TR;
RT2I = -RT1I;
}
else
{RT1R = AVE+RTDISC;
RT2R = AVE-RTDISC;
// Both real roots are replaced by the one closer to v, giving a double real shift.
if ((Math.Abs(RT1R-V)<=Math.Abs(RT2R-V)))
{RT1R = RT1R*TR;
RT2R = RT1R;
}
else
{RT2R = RT2R*TR;
RT1R = RT2R;
}
RT1I = 0;
RT2I = 0;
}
}
M0 = EN-2;
// Looks for a start row M where the first column of (H-rt1)(H-rt2) would create only a negligible
// entry at H[M,M-1], so the sweep can start there instead of at S.
for ( M=M0 ;M>=S;M-- )
{H21 = H[M+1,M];
TR = Math.Abs(H[M,M]-RT2R)+Math.Abs(RT2I)+Math.Abs(H21);
H21 = H[M+1,M]/TR;
SNC[1-1] = H21*H[M,M+1]+(H[M,M]-RT1R)*((H[M,M]-RT2R)/TR)-RT1I*(RT2I/TR);
SNC[2-1] = H21*(H[M,M]+H[M+1,M+1]-RT1R-RT2R);
SNC[3-1] = H21*H[M+2,M+1];
TR = Math.Abs(SNC[1-1])+Math.Abs(SNC[2-1])+Math.Abs(SNC[3-1]);
SNC[1-1] = SNC[1-1]/TR;
SNC[2-1] = SNC[2-1]/TR;
SNC[3-1] = SNC[3-1]/TR;
if ((M==S))
{break;
}
if ((Math.Abs(H[M,M-1])*(Math.Abs(SNC[2-1])+Math.Abs(SNC[3-1]))<=TST1*Math.Abs(SNC[1-1])*(Math.Abs(H[M-1,M-1])+Math.Abs(H[M,M])+Math.Abs(H[M+1,M+1]))))
{break;
}
}
M0 = M;
// Chases the bulge down to EN. Each step applies a reflector I - TR*v*v^T with v = (1, T, CS) from
// both sides; the last step uses 2 rows.
for ( J=M0 ;J<EN;J++ )
{ArraySlice<float> H2=H.Row(J);
Array1D<float> HC = H.Column(J);
Array1D<float> z1=ZM.Column(J);
NR = Math.Min(3,EN-J+1);
if ((J>M0))
{LA.Copy(NR,(ArraySlice<float>)H.ColumnFrom(J,J-1),(ArraySlice<float>)SNC);
}
O(NR,ref SNC.Values[SNC.GetIndex(0)],SNC.From(1,1),out TR);
if ((J>M0))
{H[J,J-1]=SNC[1-1];
H[J+1,J-1]=0;
if ((J+1<EN))
{H[J+2,J-1]=0;
}
}
else if ((M>S))
{H[J,J-1]=H[J,J-1]*(1-TR);
}
T = SNC[2-1];
SN = TR*T;
if ((NR==3))
{CS = SNC[3-1];
_Z = TR*CS;
for ( K=J ; K<I2 ;K++)
{ V = H2[K]+T*H[J+1,K]+CS*H[J+2,K];
H2[K] = H2[K]-V*TR;
H[J+1,K] = H[J+1,K]-V*SN;
H[J+2,K] = H[J+2,K]-V*_Z;
}
K = I1;
// Rows beyond J+3 are zero in these columns because of the Hessenberg plus bulge shape, so the
// column update stops there.
while (K<Math.Min(J+4,EN+1))
{V = HC[K]+T*H[K,J+1]+CS*H[K,J+2];
HC[K] = HC[K]-V*TR;
H[K,J+1] = H[K,J+1]-V*SN;
H[K,J+2] = H[K,J+2]-V*_Z;
K = K+1;
}
if ((FLAG))
{K = ILOZ-1;
while (K<IHIZ)
{V = z1[K]+T*ZM[K,J+1]+CS*ZM[K,J+2];
z1[K] = z1[K]-V*TR;
ZM[K,J+1] = ZM[K,J+1]-V*SN;
ZM[K,J+2] = ZM[K,J+2]-V*_Z;
K = K+1;
}
}
}
else if ((NR==2))
{for ( K=J ; K<I2 ;K++)
{ V = H2[K]+T*H[J+1,K];
H2[K] = H2[K]-V*TR;
H[J+1,K] = H[J+1,K]-V*SN;
}
for ( K=I1 ; K<=EN ;K++)
  {V = HC[K]+T*H[K,J+1];
HC[K] = HC[K]-V*TR;
H[K,J+1] = H[K,J+1]-V*SN;
}
if ((FLAG))
{K = ILOZ-1;
while (K<IHIZ)
{V = z1[K]+T*ZM[K,J+1];
z1[K] = z1[K]-V*TR;
ZM[K,J+1] = ZM[K,J+1]-V*SN;
K = K+1;
}
}
}
}
}
// Budget used up: INFO gets the 1-based index of the row that failed to converge.
if ((IT>ITS))
{INFO = EN+1;
return;
}
if ((S==EN))
{WR[EN]=H[EN,EN];
WI[EN]=0;
}
else if ((S+1==EN))
{Z(ref H.Values[H.GetIndex(EN-1,EN-1)],ref H.Values[H.GetIndex(EN-1,EN)],ref H.Values[H.GetIndex(EN,EN-1)],ref H.Values[H.GetIndex(EN,EN)],out WR.Values[WR.GetIndex(EN-1)],out WI.Values[WI.GetIndex(EN-1)],out WR.Values[WR.GetIndex(EN)],out WI.Values[WI.GetIndex(EN)],out CS,out SN);
if ((JOB))
{if ((I2>EN+1))
{LA.Rotate(I2-EN-1,H.RowFrom(EN-1,EN+1),H.RowFrom(EN,EN+1),CS,SN);
 }
LA.Rotate(EN-I1-1,(ArraySlice<float>)H.ColumnFrom(I1,EN-1),(ArraySlice<float>)H.ColumnFrom(I1,EN),CS,SN);
}
if ((FLAG))
{LA.Rotate(NZ,(ArraySlice<float>)ZM.ColumnFrom(ILOZ-1,EN-1),(ArraySlice<float>)ZM.ColumnFrom(ILOZ-1,EN),CS,SN);
}
}
EN = S-1;
}}}
public static void O(MatrixTriangle UPLO, int M, int N, float ALPHA, float BETA, Array2D<float> A)
{ int I = 0;
int J = 0;
// Upper calls ETB.O on the rows above the diagonal in each column, Lower on the rows below it, and
// any other value on whole columns; then the first min(M,N) diagonal entries are set to BETA.
if ((UPLO==MatrixTriangle.Upper))
{for ( J=1 ; J<N;J++ )
{Array1D<float> A1 = A.Column(J);
ETB.O<float>(Math.Min(J,M),ALPHA,A1);
}
}
else if ((UPLO==MatrixTriangle.Lower))
{J = 0;
while (J<Math.Min(M,N))
{Array1D<float> A1 = A.Column(J);
ETB.O<float>(M-J-1,ALPHA,A1.From(J+1));
J = J+1;
}
}
else
{for ( J=0 ; J<N;J++ )
{Array1D<float> A1 = A.Column(J);
ETB.O<float>(M,ALPHA,A1);
}
}
I = 0;
while (I<Math.Min(M,N))
{A[I,I] = BETA;
I = I+1;
}
}
/// <summary>
/// Builds in C the triangular factor of a block of N reflectors stored in V, upper for DIRECT 'F'
/// and lower otherwise. LASTV skips trailing zeros of each reflector so the products cover only its
/// nonzero rows, and PREVLASTV keeps the widest span seen so far.
/// </summary>
public static void O(char DIRECT, char STOREV, int M, int N, Array2D<float> V, Array1D<float> TAU, Array2D<float> C)
{LinearAlgebraOperations<float> LA = CoreImplementations<float>.LinearAlgebra;
int I = 0;
int J = 0;
int PREVLASTV = 0;
int LASTV = 0;
if ((M==0))
{return;
}
if ((DIRECT=='F'))
{PREVLASTV = M;
for ( I=0 ; I<N;I++)
{Array1D<float> WORK = C.Column(I);
Array1D<float> V1 = V.Column(I);
ArraySlice<float> V22 = V.Row(I);
PREVLASTV = Math.Max(I+1,PREVLASTV);
// A zero TAU means the reflector is the identity, so the column is passed to ETB.O with 0f.
if ((TAU[I]==0))
{ETB.O<float>(I+1,0f,WORK);
}
else {if ((STOREV=='C'))
{ for (LASTV=M-1 ; LASTV>=I+1 ; LASTV-- )
{if ((V1[LASTV]!=0))
{break;
}}
for ( J=0 ; J<I ;J++)
{WORK[J]=-(TAU[I]*V22[J]);
}
J = Math.Min(LASTV+1,PREVLASTV)-1;
LA.MultiplyAndAddInPlace(TransposeOperation.Transpose,J-I,I,-TAU[I],V.From(I+1,0),(ArraySlice<float>)V.ColumnFrom(I+1,I),1f,(ArraySlice<float>)C.Column(I));}
else {for ( LASTV=M-1 ; LASTV>=I+1 ; LASTV-- )
{if ((V22[LASTV]!=0))
{break;
}}
for ( J=0 ; J<I ;J++)
{ WORK[J] = -(TAU[I]*V1[J]);
}
J = Math.Min(LASTV+1,PREVLASTV)-1;
LA.MultiplyAndAddInPlace(TransposeOperation.None,I,J-I,-TAU[I],V.From(0,I+1),V.RowFrom(I,I+1),1f,(ArraySlice<float>)C.Column(I));}
LA.TriangularMultiplyInPlace(MatrixTriangle.Upper,TransposeOperation.None,MatrixDiagonal.NonUnitDiagonal,I,C,(ArraySlice<float>)C.Column(I));
C[I,I] = TAU[I];
if ((I+1>1))
{PREVLASTV = Math.Max(PREVLASTV,LASTV+1);
}
else {PREVLASTV = LASTV+1;}}
}return;
}
PREVLASTV = 1;
for ( I=N-1 ; I>=0 ; I-- )
{Array1D<float> WORK = C.Column(I);
Array1D<float> V1 = V.Column(I);
ArraySlice<float> _V2 = V.Row(I);
if ((TAU[I]==0))
{ETB.O<float>(N-I,0f,WORK.From(I));
}
else {if ((I+1<N))
{if ((STOREV=='C'))
{ for (LASTV=0 ; LASTV<I ; LASTV++ )
{if ((V1[LASTV]!=0))
{break;}}
for ( J=I+1 ; J<N ;J++)
{WORK[J]=-(TAU[I]*V[M-N+I,J]);
}
J = Math.Max(LASTV+1,PREVLASTV)-1;
LA.MultiplyAndAddInPlace(TransposeOperation.Transpose,M-N+I-J,N-I-1,-TAU[I],V.From(J,I+1),(ArraySlice<float>)V.ColumnFrom(J,I),1f,(ArraySlice<float>)C.ColumnFrom(I+1,I));}
else {
 for (LASTV=0 ; LASTV<I;LASTV++)
{if ((_V2[LASTV]!=0))
{break;}}
for ( J=I+1 ; J<N ;J++)
{ WORK[J]=-(TAU[I]*V[J,M-N+I]);
}
J = Math.Max(LASTV+1,PREVLASTV)-1;
LA.MultiplyAndAddInPlace(TransposeOperation.None,N-I-1,M-N+I-J,-TAU[I],V.From(I+1,J),V.RowFrom(I,J),1f,(ArraySlice<float>)C.ColumnFrom(I+1,I));}
LA.TriangularMultiplyInPlace(MatrixTriangle.Lower,TransposeOperation.None,MatrixDiagonal.NonUnitDiagonal,N-I-1,C.From(I+1,I+1),(ArraySlice<float>)C.ColumnFrom(I+1,I));
if ((I+1>1))
{PREVLASTV = Math.Min(PREVLASTV,LASTV+1);
}
else {PREVLASTV = LASTV+1;}}C[I,I]=TAU[I];
}
}
}
/// <summary>
/// Keeps SCALE^2*SUMSQ equal to its old value plus the sum of squares of the entries. For example,
/// with SCALE=1, SUMSQ=1 and an entry of 2, SUMSQ becomes 1*(1/2)^2+1=1.25 and SCALE becomes 2, and
/// 4*1.25=5=1+4.
/// </summary>
public static void Z(int N, ArraySlice<float> _X, ref float SCALE, ref float SUMSQ)
{int I = 0;
float ABSXI = 0;
Array1D<float> X=_X.AsArray1D();
int _IX = _X.Stride;
if ((N>0))
{I = 0;
while (_IX>0 ? I<=(N-1)*_IX : I>=(N-1)*_IX)
{ ABSXI = Math.Abs(X[I]);
// The larger value is always kept as SCALE, so every ratio squared is at most 1 and cannot
// overflow.
if (ABSXI>0 || O(ABSXI)){if ((SCALE<ABSXI)){SUMSQ = SUMSQ*(float)Elementary.Pow(SCALE/ABSXI,2)+1;
SCALE = ABSXI;
}else{SUMSQ = SUMSQ+(float)Elementary.Pow(ABSXI/SCALE,2);
        }
    }
I = I+_IX;
}
}
}
public static float O(MatrixNorm NORM, int M, int N, Array2D<float> A, Array1D<float> WORK)
{int I = 0;
int J = 0;
float SCALE = 0;
float SUM = 0;
float VALUE = 0;
float TEMP = 0;
// An empty matrix has norm 0 whichever norm is asked for.
if ((Math.Min(M,N)==0))
{VALUE = 0;
}
else if ((NORM==MatrixNorm.MaxAbsoluteValue))
{VALUE = 0;
for ( J=0 ; J<N ; J++ )
{Array1D<float> A1 = A.Column(J);
for ( I=0 ; I<M ; I++ )
{TEMP = Math.Abs(A1[I]);
if ((VALUE<TEMP || O(TEMP)))
{VALUE = TEMP;
}
}
}
}
else if ((NORM==MatrixNorm.OneNorm))
{VALUE = 0;
for ( J=0 ; J<N ; J++ )
{Array1D<float> A1 = A.Column(J);
SUM = 0;
for ( I=0 ; I<M ; I++ )
{SUM = SUM+Math.Abs(A1[I]);
}
if ((VALUE<SUM || O(SUM)))
{VALUE = SUM;
}
}
}
else if ((NORM==MatrixNorm.InfinityNorm))
{ETB.O<float>(M,0f,WORK);
for ( J=0 ; J<N ; J++ )
{Array1D<float> A1 = A.Column(J);
for ( I=0 ; I<M ; I++ )
{WORK[I] = WORK[I]+Math.Abs(A1[I]);
}
}
VALUE = 0;
for ( I=0 ; I<M ; I++ )
{TEMP = WORK[I];
if ((VALUE<TEMP || O(TEMP)))
{VALUE = TEMP;
}
}
}
else if ((NORM==MatrixNorm.FrobeniusNorm))
{SCALE = 0;
SUM = 1;
for ( J=0 ; J<N ; J++ )
{Z(M,(ArraySlice<float>)A.Column(J),ref SCALE,ref SUM);
}
VALUE = SCALE*(float)Math.Sqrt(SUM);
}
return VALUE;
}
	}


	}
