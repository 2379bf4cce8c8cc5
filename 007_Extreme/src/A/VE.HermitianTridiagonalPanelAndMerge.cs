/*
 * Three static routines for complex Hermitian eigenvalue work, all taking their kernels from
 * CoreImplementations<T0>.LinearAlgebra. The first processes nb columns of a Hermitian matrix one
 * at a time. For each column it writes an off-diagonal value to e and a scalar to tau, and builds
 * a matching column of w that carries that column's effect on the unprocessed part. The second
 * merges two halves of eigenvalue data and sets aside entries whose weight is within a tolerance,
 * recording plane rotations in givcol and givnum and gathering eigenvector columns into q2. The
 * third lays out workspace and tree pointers, calls the second, and advances qptr, prmptr and
 * givptr for the next subproblem.
 */
using System;
namespace A{
internal partial class VE<T0>
{
    /// <summary>
    /// Column iw of w pairs with column i of a. In the Upper branch i runs from n-1 down to n-nb
    /// and iw = i-n+nb, so with n=10 and nb=3, columns 9, 8 and 7 use w columns 2, 1 and 0. The
    /// Lower branch runs i from 0 up to nb-1 with iw equal to i.
    /// </summary>
    public static void O(Extreme.Mathematics.MatrixTriangle uplo,
        int n,int nb,
        Extreme.Collections.Array2D<Extreme.Mathematics.Complex<T0>> a,
        Extreme.Collections.Array1D<T0> e,
        Extreme.Collections.Array1D<Extreme.Mathematics.Complex<T0>> tau,
        Extreme.Collections.Array2D<Extreme.Mathematics.Complex<T0>> w)
    {
        Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<T0> ops=Extreme.Mathematics.CoreImplementations<T0>.LinearAlgebra;
        int i=0;
        int iw=0;
        Extreme.Mathematics.Complex<T0> alpha=Extreme.Mathematics.Complex<T0>.Zero;
        // An empty matrix returns at once, leaving e, tau and w as passed.
        if(n<=0)
        {
            return;
        }
        if(uplo==Extreme.Mathematics.MatrixTriangle.Upper)
        {
            i=n-1;
            for(;i>=n-nb;i--)
            {
                iw=i-n+nb;
                // Only a column with already-processed columns to its right gets this update. The
                // first column handled, i = n-1, skips it because no w column exists yet.
                if(i+1<n)
                {
                    // The diagonal is forced real before and after the update, so round-off never
                    // leaves an imaginary part on a Hermitian diagonal.
                    a[i,i]=new Extreme.Mathematics.Complex<T0>(a[i,i].Re);
                    // Column i loses A(:,i+1:) times the w row, then W(:,iw+1:) times the a row.
                    // Each row slice passes through O right before and right after its multiply.
                    O(n-i-1,w.RowFrom(i,iw+1));
                    ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None,
                        i+1,n-i-1,Extreme.Mathematics.Operations< Extreme.Mathematics.Complex<T0>>.Negate(Extreme.Mathematics.Complex<T0>.One),
                        a.From(0,i+1),w.RowFrom(i,iw+1),Extreme.Mathematics.Complex<T0>.One,
                        (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)a.Column(i));
                    O(n-i-1,w.RowFrom(i,iw+1));
                    O(n-i-1,a.RowFrom(i,i+1));
                    ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None,i+1,
                        n-i-1,
                        Extreme.Mathematics.Operations< Extreme.Mathematics.Complex<T0>>.Negate(Extreme.Mathematics.Complex<T0>.One),
                        w.From(0,iw+1),a.RowFrom(i,i+1),Extreme.Mathematics.Complex<T0>.One,
                        (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)a.Column(i));
                    O(n-i-1,a.RowFrom(i,i+1));
                    a[i,i]=new Extreme.Mathematics.Complex<T0>(a[i,i].Re);
                }
                // A new vector is built only when rows exist above the diagonal, so i = 0 ends the
                // step here.
                if(i+1>1)
                {
                    // alpha starts as the entry just above the diagonal. V receives it with column
                    // i and writes tau[i-1], and the real part of alpha after the call is stored
                    // in e[i-1].
                    alpha= a[i - 1, i];
                    VE<T0>.V(i,ref alpha,(Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)a.Column(i),
                        out tau.Values[tau.GetIndex(i-1)]);
                    e[i-1]= alpha.Re;
                    // Setting this entry to one lets rows 0..i-1 of column i serve directly as the
                    // vector v in the products below. Its former content survives only in e.
                    a[i-1,i]=Extreme.Mathematics.Complex<T0>.One;
                    // Fills w(:,iw) with the product of the upper triangle of the leading i×i
                    // block and v.
                    ops.HermitianMultiplyAndAddInPlace(Extreme.Mathematics.MatrixTriangle.Upper,i,
                        Extreme.Mathematics.Complex<T0>.One,a,
                        (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)a.Column(i),Extreme.Mathematics.Complex<T0>.Zero,
                        (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)w.Column(iw));
                    // Removes the contribution of earlier columns by subtracting A·(W^H v) and
                    // W·(A^H v). Rows i+1.. of w column iw hold each length n-i-1 intermediate
                    // vector in turn.
                    if(i+1<n)
                    {
                        ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.ConjugateTranspose,
                            i,n-i-1,Extreme.Mathematics.Complex<T0>.One,w.From(0,iw+1),
                            (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)a.Column(i),Extreme.Mathematics.Complex<T0>.Zero,
                            (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)w.ColumnFrom(i+1,iw));
                        ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None,
                            i,n-i-1,Extreme.Mathematics.Operations< Extreme.Mathematics.Complex<T0>>.Negate(Extreme.Mathematics.Complex<T0>.One),
                            a.From(0,i+1),(Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)w.ColumnFrom(i+1,iw),
                            Extreme.Mathematics.Complex<T0>.One,(Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)w.Column(iw));
                        ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.ConjugateTranspose,
                            i,n-i-1,Extreme.Mathematics.Complex<T0>.One,a.From(0,i+1),
                            (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)a.Column(i),Extreme.Mathematics.Complex<T0>.Zero,
                            (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)w.ColumnFrom(i+1,iw));
                        ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None,
                            i,n-i-1,Extreme.Mathematics.Operations< Extreme.Mathematics.Complex<T0>>.Negate(Extreme.Mathematics.Complex<T0>.One),
                            w.From(0,iw+1),(Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)w.ColumnFrom(i+1,iw),
                            Extreme.Mathematics.Complex<T0>.One,(Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)w.Column(iw));
                    }
                    // The column is scaled by tau, then alpha·v is added, where alpha =
                    // -0.5·tau·(conjugate dot product of w and v). For example, tau = 2 and a
                    // product of 3 give alpha = -3.
                    ops.MultiplyInPlace(i, tau[i - 1],
                        (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)w.Column(iw));
                    alpha=Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Negate(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply(new Extreme.Mathematics.Complex<T0>(Extreme.Mathematics.Operations<T0>.FromDouble((double)0.5), Extreme.Mathematics.Operations<T0>.Zero), tau[i - 1]), ops.ConjugateDotProduct(i, (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)w.Column(iw),
                        (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)a.Column(i))));
                    ops.MultiplyAndAddInPlace(i, alpha,
                        (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)a.Column(i),(Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)w.Column(iw));
                }
            }
        }
        else
        {
            i=0;
            // The Lower branch walks forward over columns 0..nb-1 and uses rows i..n-1.
            for(;i<nb;i++)
            {
                a[i,i]=new Extreme.Mathematics.Complex<T0>(a[i,i].Re);
                // This is the same two-step update as the Upper branch, using the i columns
                // already processed to the left.
                O(i,w.Row(i));
                ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None,n-i,i,
                    Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Negate(Extreme.Mathematics.Complex<T0>.One),
                    a.From(i,0),w.Row(i),
                    Extreme.Mathematics.Complex<T0>.One,(Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)a.ColumnFrom(i,i));
                O(i,w.Row(i));
                O(i,a.Row(i));
                ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None,n-i,i,
                    Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Negate(Extreme.Mathematics.Complex<T0>.One),
                    w.From(i,0),a.Row(i),Extreme.Mathematics.Complex<T0>.One,
                    (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)a.ColumnFrom(i,i));
                O(i,a.Row(i));
                a[i,i]=new Extreme.Mathematics.Complex<T0>(a[i,i].Re);
                // The last row has nothing below the diagonal, so i = n-1 builds no vector.
                if(i+1<n)
                {
                    alpha= a[i + 1, i];
                    // The slice starts at row min(i+3,n)-1, which is i+2 unless that passes the
                    // end. With i = n-2 it starts at row n-1 and the length passed is 1.
                    VE<T0>.V(n-i-1,ref alpha,
                        (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)a.ColumnFrom(Math.Min(i+3,n)-1,i),
                        out tau.Values[tau.GetIndex(i)]);
                    e[i]= alpha.Re;
                    // Row i+1 of column i becomes one so that rows i+1..n-1 act as v. The old
                    // value is kept only in e[i].
                    a[i+1,i]=Extreme.Mathematics.Complex<T0>.One;
                    ops.HermitianMultiplyAndAddInPlace(Extreme.Mathematics.MatrixTriangle.Lower,n-i-1,
                        Extreme.Mathematics.Complex<T0>.One,a.From(i+1,i+1),
                        (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)a.ColumnFrom(i+1,i),Extreme.Mathematics.Complex<T0>.Zero,
                        (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)w.ColumnFrom(i+1,i));
                    // These four multiplies subtract A·(W^H v) and W·(A^H v) over the i columns
                    // already done. The top rows 0..i-1 of w column i hold the intermediates.
                    ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.ConjugateTranspose,n-i-1,
                        i,Extreme.Mathematics.Complex<T0>.One,w.From(i+1,0),
                        (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)a.ColumnFrom(i+1,i),Extreme.Mathematics.Complex<T0>.Zero,
                        (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)w.Column(i));
                    ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None,n-i-1,
                        i,Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Negate(Extreme.Mathematics.Complex<T0>.One),
                        a.From(i+1,0),(Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)w.Column(i),
                        Extreme.Mathematics.Complex<T0>.One,
                        (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)w.ColumnFrom(i+1,i));
                    ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.ConjugateTranspose,n-i-1,
                        i,Extreme.Mathematics.Complex<T0>.One,a.From(i+1,0),
                        (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)a.ColumnFrom(i+1,i),Extreme.Mathematics.Complex<T0>.Zero,
                        (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)w.Column(i));
                    ops.MultiplyAndAddInPlace(Extreme.Mathematics.TransposeOperation.None,n-i-1,
                        i,Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Negate(Extreme.Mathematics.Complex<T0>.One),
                        w.From(i+1,0),(Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)w.Column(i),
                        Extreme.Mathematics.Complex<T0>.One,
                        (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)w.ColumnFrom(i+1,i));
                    // Column i of w is scaled by tau[i], then corrected by alpha·v with alpha =
                    // -0.5·tau·(w^H v), as in the Upper branch.
                    ops.MultiplyInPlace(n-i-1, tau[i],
                        (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)w.ColumnFrom(i+1,i));
                    alpha=Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Negate(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply(Extreme.Mathematics.Operations<Extreme.Mathematics.Complex<T0>>.Multiply(new Extreme.Mathematics.Complex<T0>(Extreme.Mathematics.Operations<T0>.FromDouble((double)0.5), Extreme.Mathematics.Operations<T0>.Zero), tau[i]), ops.ConjugateDotProduct(n - i - 1,
                        (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)w.ColumnFrom(i + 1, i), (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)a.ColumnFrom(i + 1, i))));
                    ops.MultiplyAndAddInPlace(n-i-1, alpha,
                        (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)a.ColumnFrom(i+1,i),
                        (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)w.ColumnFrom(i+1,i));
                }
            }
        }
        return;
    }
    /// <summary>
    /// Outputs k, the count of kept entries, and givptr, the count of recorded rotations. On a bad
    /// argument, info gets a negative code and GG is called with its magnitude.
    /// </summary>
    public static void O(out int k,
        int n,int qsiz,
        Extreme.Collections.Array2D<Extreme.Mathematics.Complex<T0>> q,
        Extreme.Collections.Array1D<T0> d,ref T0 rho,int cutpnt,
        Extreme.Collections.Array1D<T0> z,Extreme.Collections.Array1D<T0> dlamda,
        Extreme.Collections.Array2D<Extreme.Mathematics.Complex<T0>> q2,
        Extreme.Collections.Array1D<T0> w,
        Extreme.Collections.Array1D<int> indxp,Extreme.Collections.Array1D<int> indx,
        Extreme.Collections.Array1D<int> indxq,Extreme.Collections.Array1D<int> perm,
        out int givptr,Extreme.Collections.Array2D<int> givcol,Extreme.Collections.Array2D<T0> givnum,
        out int info)
    {
        k=0;
        givptr=0;
        info=0;
        Extreme.Mathematics.LinearAlgebra.Implementation.LinearAlgebraOperations<T0> ops=Extreme.Mathematics.CoreImplementations<T0>.LinearAlgebra;
        int j=0;
        int i=0;
        int jmax=0;
        int jlam=0;
        int k2=0;
        int js=0;
        int n1=0;
        int n1p1=0;
        int n2=0;
        int imax=0;
        T0 s=Extreme.Mathematics.Operations<T0>.Zero;
        T0 eps=Extreme.Mathematics.Operations<T0>.Zero;
        T0 c=Extreme.Mathematics.Operations<T0>.Zero;
        T0 tau=Extreme.Mathematics.Operations<T0>.Zero;
        T0 t=Extreme.Mathematics.Operations<T0>.Zero;
        T0 tol=Extreme.Mathematics.Operations<T0>.Zero;
        int ldq= q.LeadingDimension;
        int ldq2= q2.LeadingDimension;
        info=0;
        if(n<0)
        {
            info=-2;
        }
        else if(qsiz<n)
        {
            info=-3;
        }
        else if(ldq<Math.Max(1,n))
        {
            info=-5;
        }
        else if(cutpnt<Math.Min(1,n)||cutpnt>n)
        {
            info=-8;
        }
        else if(ldq2<Math.Max(1,n))
        {
            info=-12;
        }
        if(info!=0)
        {
            Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.GG(AF.O(1097),-info);
            return;
        }
        givptr=0;
        // With n = 0 the routine returns with k and givptr both zero.
        if(n==0)
        {
            return;
        }
        // n1 is the size of the first half. n1p1 equals n1 and serves as the zero-based start of
        // the second half.
        n1=cutpnt;
        n2=n-n1;
        n1p1=n1;
        // With negative rho, the second half of z is negated before rho is replaced by a magnitude
        // below. This leaves the second half carrying the sign.
        if(Extreme.Mathematics.Operations<T0>.LessThan(rho,Extreme.Mathematics.Operations<T0>.Zero))
        {
            ops.MultiplyInPlace(n2,Extreme.Mathematics.Operations<T0>.Negate(Extreme.Mathematics.Operations<T0>.One),(Extreme.Collections.ArraySlice<T0>)z.From(n1p1));
        }
        // z is scaled by t = 1/√2 and rho is doubled, so rho·z_i·z_j is unchanged. For example,
        // rho = 3 with z_i = z_j = 1 gives 6·0.5 = 3.
        t=Extreme.Mathematics.Operations<T0>.Divide(Extreme.Mathematics.Operations<T0>.One, Extreme.Mathematics.Operations<T0>.Sqrt(Extreme.Mathematics.Operations<T0>.FromInt32(2)));
        j=0;
        // indx starts as the 1-based identity.
        for(;j<n;j++)
        {
            indx[j]=j+1;
        }
        ops.MultiplyInPlace(n, t, (Extreme.Collections.ArraySlice<T0>)z);
        rho=Extreme.Mathematics.Operations<T0>.Abs(Extreme.Mathematics.Operations<T0>.Multiply(Extreme.Mathematics.Operations<T0>.FromInt32(2),rho));
        // Second-half indxq entries become global 1-based positions. With cutpnt = 4, entry 2
        // becomes 6.
        i=cutpnt;
        for(;i<n;i++)
        {
            indxq[i]=indxq[i]+ cutpnt;
        }
        i=0;
        // indxq is 1-based, hence the -1 when it is used to gather d and z into dlamda and w.
        for(;i<n;i++)
        {
            dlamda[i]= d[indxq[i] - 1];
            w[i]= z[indxq[i] - 1];
        }
        // O receives dlamda split as n1 and n2 with strides 1 and 1, and fills indx. indx is then
        // read as a 1-based permutation.
        O(n1,n2,dlamda,1,1,indx);
        i=0;
        for(;i<n;i++)
        {
            d[i]= dlamda[indx[i] - 1];
            z[i]= w[indx[i] - 1];
        }
        jmax=ops.AbsoluteMaxIndex(n,(Extreme.Collections.ArraySlice<T0>)z);
        imax=ops.AbsoluteMaxIndex(n,(Extreme.Collections.ArraySlice<T0>)d);
        eps= cc('E');
        // tol is eight times what cc returns for 'E', times the largest |d|. Any entry with
        // rho·|z| ≤ tol is set aside.
        tol=Extreme.Mathematics.Operations<T0>.Multiply(Extreme.Mathematics.Operations<T0>.Multiply(Extreme.Mathematics.Operations<T0>.FromInt32(8),eps),Extreme.Mathematics.Operations<T0>.Abs(d[imax]));
        // If even the largest rho·|z| is within tol, every entry is set aside. k stays 0, q
        // columns are gathered into q2 in indx order, and O is applied to both.
        if(Extreme.Mathematics.Operations<T0>.LessThanOrEqual(Extreme.Mathematics.Operations<T0>.Multiply(rho,Extreme.Mathematics.Operations<T0>.Abs(z[jmax])),tol))
        {
            k=0;
            j=0;
            for(;j<n;j++)
            {
                perm[j]=indxq[indx[j]-1];
                ops.Copy(qsiz,(Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)q.Column(perm[j]-1),
                    (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)q2.Column(j));
            }
            O(Extreme.Mathematics.MatrixTriangle.Both,qsiz,n,q2.From(0,0),q.From(0,0));
            return;
        }
        k=0;
        k2=n;
        bool allDeflated=false;
        j=0;
        // The scan looks for the first entry that is not set aside. Entries set aside fill indxp
        // from the back, with k2 counting down from n.
        for(;j<n;j++)
        {
            if(Extreme.Mathematics.Operations<T0>.LessThanOrEqual(Extreme.Mathematics.Operations<T0>.Multiply(rho,Extreme.Mathematics.Operations<T0>.Abs(z[j])),tol))
            {
                k2=k2- 1;
                indxp[k2]=j+1;
                if(j+1!=n)
                {
                    continue;
                }
                allDeflated=true;
                break;
            }
            // jlam holds the most recent kept index, which is the candidate to pair with the next
            // one.
            jlam=j;
            break;
        }
        if(!allDeflated)
        {
            while(true)
            {
                j++;
                if(j+1>n)
                {
                    break;
                }
                if(Extreme.Mathematics.Operations<T0>.LessThanOrEqual(Extreme.Mathematics.Operations<T0>.Multiply(rho,Extreme.Mathematics.Operations<T0>.Abs(z[j])),tol))
                {
                    k2=k2- 1;
                    indxp[k2]=j+1;
                }
                else
                {
                    // c and s come from z[jlam] and z[j] divided by tau from bu, and t is the gap
                    // d[j]-d[jlam]. When |t·s·c| ≤ tol, a rotation zeros z[jlam] and moves jlam to
                    // the set-aside list.
                    c=z[jlam];
                    s=z[j];
                    tau=bu(s,c);
                    t=Extreme.Mathematics.Operations<T0>.Subtract(d[j],d[jlam]);
                    s=Extreme.Mathematics.Operations<T0>.Divide(s,tau);
                    c=Extreme.Mathematics.Operations<T0>.Negate(Extreme.Mathematics.Operations<T0>.Divide(c,tau));
                    if(Extreme.Mathematics.Operations<T0>.LessThanOrEqual(Extreme.Mathematics.Operations<T0>.Abs(Extreme.Mathematics.Operations<T0>.Multiply(Extreme.Mathematics.Operations<T0>.Multiply(t,s),c)),tol))
                    {
                        z[j]= tau;
                        z[jlam]=Extreme.Mathematics.Operations<T0>.Zero;
                        givptr=givptr+ 1;
                        // The rotation is recorded as the 1-based global columns from
                        // indxq[indx[...]] and the pair s, c, so it can be replayed later.
                        givcol[0,givptr-1]=indxq[indx[jlam]-1];
                        givcol[1,givptr-1]=indxq[indx[j]-1];
                        givnum[0,givptr-1]=s;
                        givnum[1,givptr-1]=c;
                        ops.Rotate(qsiz,(Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)q.Column(indxq[indx[jlam]-1]-1),
                            (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)q.Column(indxq[indx[j]-1]-1),s,c);
                        // The new d[jlam] = d[jlam]·s²+d[j]·c² is held in t until d[j] =
                        // d[jlam]·c²+d[j]·s² has read the old d[jlam].
                        t=Extreme.Mathematics.Operations<T0>.Add(Extreme.Mathematics.Operations<T0>.Multiply(Extreme.Mathematics.Operations<T0>.Multiply(d[jlam],s),s),Extreme.Mathematics.Operations<T0>.Multiply(Extreme.Mathematics.Operations<T0>.Multiply(d[j],c),c));
                        d[j]= Extreme.Mathematics.Operations<T0>.Add(Extreme.Mathematics.Operations<T0>.Multiply(Extreme.Mathematics.Operations<T0>.Multiply(d[jlam], c), c), Extreme.Mathematics.Operations<T0>.Multiply(Extreme.Mathematics.Operations<T0>.Multiply(d[j], s), s));
                        d[jlam]= t;
                        // jlam joins the set-aside tail at k2 and moves past each following entry
                        // with larger d. For example, with a tail of 7, 5 and a new value of 6,
                        // the tail becomes 7, 6, 5.
                        k2=k2- 1;
                        i=0;
                        while(k2+i+2<=n&&Extreme.Mathematics.Operations<T0>.LessThan(d[jlam],d[indxp[k2+i+1]-1]))
                        {
                            indxp[k2+i]=indxp[k2+i+1];
                            indxp[k2+i+1]=jlam+1;
                            i=i+ 1;
                        }
                        indxp[k2+i]=jlam+1;
                        jlam=j;
                    }
                    else
                    {
                        // A kept entry gets its z and d copied into w and dlamda at position k-1,
                        // and takes the next front slot of indxp.
                        k=k+ 1;
                        w[k-1]= z[jlam];
                        dlamda[k-1]= d[jlam];
                        indxp[k-1]=jlam+1;
                        jlam=j;
                    }
                }
            }
            // The last remembered jlam is kept once the scan reaches n.
            k=k+ 1;
            w[k-1]= z[jlam];
            dlamda[k-1]= d[jlam];
            indxp[k-1]=jlam+1;
        }
        j=0;
        // indxp now lists the kept indices in 0..k-1, followed by those set aside. dlamda and perm
        // are rebuilt in that order, perm gives 1-based source columns, and q2 receives those
        // columns.
        for(;j<n;j++)
        {
            js=indxp[j]-1;
            dlamda[j]= d[js];
            perm[j]=indxq[indx[js]-1];
            ops.Copy(qsiz,(Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)q.Column(perm[j]-1),
                (Extreme.Collections.ArraySlice<Extreme.Mathematics.Complex<T0>>)q2.Column(j));
        }
        // The set-aside values return to d from position k on. O is then applied to the matching
        // columns of q2 and q.
        if(k<n)
        {
            ops.Copy(n-k,(Extreme.Collections.ArraySlice<T0>)dlamda.From(k),(Extreme.Collections.ArraySlice<T0>)d.From(k));
            O(Extreme.Mathematics.MatrixTriangle.Both,qsiz,n-k,q2.From(0,k),q.From(0,k));
        }
        return;
    }
    /// <summary>
    /// Argument checks follow the same info convention as the deflation routine. The routine
    /// returns early on a bad argument or when n = 0.
    /// </summary>
    public static void O(int n,
        int cutpnt,int qsiz,
        int tlvls,int curlvl,
        int curpbm,
        Extreme.Collections.Array1D<T0> d,
        Extreme.Collections.Array2D<Extreme.Mathematics.Complex<T0>> q,T0 rho,
        Extreme.Collections.Array1D<int> indxq,
        Extreme.Collections.Array1D<T0> qstore,
        Extreme.Collections.Array1D<int> qptr,
        Extreme.Collections.Array1D<int> prmptr,
        Extreme.Collections.Array1D<int> perm,
        Extreme.Collections.Array1D<int> givptr,
        Extreme.Collections.Array2D<int> givcol,
        Extreme.Collections.Array2D<T0> givnum,
        Extreme.Collections.Array1D<Extreme.Mathematics.Complex<T0>> work,
        Extreme.Collections.Array1D<T0> rwork,
        Extreme.Collections.Array1D<int> iwork,
        out int info)
    {
        info=0;
        int curr=0;
        int i=0;
        int idlmda=0;
        int indx=0;
        int indxp=0;
        int iq=0;
        int iw=0;
        int iz=0;
        int k=0;
        int n2=0;
        int ptr=0;
        int ldq= q.LeadingDimension;
        info=0;
        if(n<0)
        {
            info=-1;
        }
        else if(Math.Min(1,n)>cutpnt||n<cutpnt)
        {
            info=-2;
        }
        else if(qsiz<n)
        {
            info=-3;
        }
        else if(ldq<Math.Max(1,n))
        {
            info=-9;
        }
        if(info!=0)
        {
            Extreme.Mathematics.LinearAlgebra.Implementation.ManagedLapack.GG(AF.O(1110),-info);
            return;
        }
        if(n==0)
        {
            return;
        }
        // rwork holds z at 0, dlamda at n, w at 2n and a k×k block at 3n. iwork holds indx at 0
        // and indxp at n+1+n+n-1 = 3n. With n = 5 these are 0, 5, 10 and 15, and indxp is at 15.
        iz=0;
        idlmda=iz+n;
        iw=idlmda+n;
        iq=iw+n;
        indx=0;
        indxp=indx+n+1+n+n-1;
        // ptr = 2^tlvls+1 plus 2^(tlvls-i-1) for i = 0..curlvl-2. With tlvls = 3 and curlvl = 3
        // this is 9+4+2 = 15, and curr = ptr+curpbm-1.
        ptr=(int)Extreme.Mathematics.Elementary.Pow(2d,tlvls)+1;
        i=0;
        for(;i<=curlvl-2;i++)
        {
            ptr=ptr+(int)Extreme.Mathematics.Elementary.Pow(2d,tlvls-i-1);
        }
        curr=ptr+curpbm-1;
        // O gets the tree pointers and qstore and writes into rwork at iz and iz+n. The deflation
        // call then reads z from iz.
        O(n,tlvls,curlvl,curpbm,prmptr,perm,givptr,givcol,givnum,qstore,qptr,rwork.From(iz),rwork.From(iz+n),out info);
        // At the deepest level the pointers for slot curr start at 1.
        if(curlvl==tlvls)
        {
            qptr[curr]=1;
            prmptr[curr]=1;
            givptr[curr]=1;
        }
        // perm, givcol and givnum are passed as views starting at prmptr[curr]-1 and
        // givptr[curr]-1. The rotation count lands in givptr[curr+1], and work serves as the
        // qsiz-row block q2.
        O(out k,n,qsiz,q,d,ref rho,cutpnt,rwork.From(iz),rwork.From(idlmda),
            work.AsArray2DFrom(0,qsiz),rwork.From(iw),iwork.From(indxp),iwork.From(indx),indxq,
            perm.From(prmptr[curr]-1),out givptr.Values[givptr.GetIndex(curr+1)],
            givcol.From(0,givptr[curr]-1),givnum.From(0,givptr[curr]-1),out info);
        // The permutation pointer moves by n, and givptr[curr+1] becomes a running total of
        // rotations.
        prmptr[curr+1]=prmptr[curr]+n;
        givptr[curr+1]=givptr[curr+1]+givptr[curr];
        if(k!=0)
        {
            // With k kept entries, O fills a k×k block in qstore at qptr[curr]-1 using rwork. A
            // second O combines work, that block and q, with rwork from iq.
            O(k,1,k,n,d,rwork.AsArray2DFrom(iq,k),rho,rwork.From(
                idlmda),rwork.From(iw),qstore.AsArray2DFrom(qptr[curr]-1,k),out info);
            O(qsiz,k,work.AsArray2DFrom(0,qsiz),qstore.AsArray2DFrom(qptr[curr]-1,k),
                q,rwork.From(iq));
            // qptr advances by k², the size of the stored block. For example, k = 4 advances it by
            // 16.
            qptr[curr+1]=qptr[curr]+(int)Extreme.Mathematics.Elementary.Pow(k, (double)2);
            // info is checked only after qptr[curr+1] is set, so the pointer advances even when
            // the call above fails.
            if(info!=0)
            {
                return;
            }
            int n1=k;
            n2=n-k;
            // O receives d with n1 = k and n2 = n-k and strides 1 and -1, and writes indxq.
            O(n1,n2,d,1,-1, indxq);
            return;
        }
        // With k = 0 no qstore space is used, and indxq is reset to the 1-based identity.
        qptr[curr+1]=qptr[curr];
        i=0;
        for(;i<n;i++)
        {
            indxq[i]=i+1;
        }
        return;
    }
}
}
