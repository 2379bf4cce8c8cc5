using System;
using System.Collections.Generic;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme{
/// <summary>
/// Keeps the basis as a map from basis position to constraint-matrix column, plus optional
/// steepest-edge weights held per basis position.
/// </summary>
internal abstract class WFB : VFB{
    // Basic variables correspond to columns in constraint matrix.
    // indexToBasic[i] = j means that B(i,j)=1.
    internal int[] aqi;

    private bool steepestEdge = true;
    private int updatesLeft;
    private int refactorInterval;

    // Count the number of iterations.
    private int iterations;
    private double[] weights;
    private DenseVector<double> weightVector;
    private DenseVector<double> workVector;
    internal DualSimplexSolver aqp;

    protected WFB(DualSimplexSolver backend) : base(0){
        aqp=backend;

        // With an interval of Int32.MaxValue and the countdown at the full interval, update
        // counting triggers no refactorization until RefactorizationFrequency is set.
        this.refactorInterval=Int32.MaxValue;
        this.updatesLeft=this.refactorInterval;
    }

    public bool UseSteepestEdge{
        get {
            return steepestEdge;
        }

        set {
            steepestEdge=value;
        }
    }

    public DenseVector<double> EdgeWeights{
        get {
            return weightVector;
        }
    }

    abstract public bool AB{ get; }

    /// <summary>
    /// Gets the index in the constraint matrix of the basic vector
    /// at the specified position in the basis.
    /// </summary>
    /// <param name="k">
    /// A position in the basis.
    /// </param>
    public int HB(int k){
        return aqi[k];
    }

    /// <summary>
    /// Gets the number of basic variables.
    /// </summary>
    public int BasisSize{
        get {
            return aqi.Length;
        }
    }

    public abstract int BB();

    public abstract void DB(Vector<double> y, Vector<double> w);

    public abstract void EB(Vector<double> g, Vector<double> r);

    protected abstract void FB();

    public abstract bool GB(int leavingIndex, int enteringIndex, Vector<double> column);

    /// <summary>
    /// Gets the basic part of another vector.
    /// </summary>
    /// <param name="v">
    /// A vector that stores all variables and the corresponding
    /// value for each one.
    /// </param>
    internal IndexedVector<double> HB(double[] v){
        return Vector.CreateIndexed(v,aqi,
            ArrayMutability.MutableValues);
    }

    /// <summary>
    /// Permutes elements of the basis.
    /// </summary>
    /// <param name="p">
    /// A permutation.
    /// </param>
    protected void HB(Permutation p)
    {
        // Update the positions in the permutation leafs.
        aqp.ApplyPermutation(p);

        // Update this object.
        p.ApplyInPlace(aqi);
        // Weights and the work vector are indexed by basis position, so they must be permuted
        // together with aqi or they would pair with the wrong column.
        if (steepestEdge){
            p.ApplyInPlace(weights);
            p.ApplyInPlace((IList<double>)workVector);
        }
    }

    /// <summary>
    /// Updates the object to match another state.
    /// </summary>
    /// <param name="b">
    /// The basis to copy from.
    /// </param>
    ///
    /// <remarks>
    /// After calling this method, the state of this object is
    /// identical to the other object.
    /// </remarks>
    public virtual void O(WFB b){
        steepestEdge=b.steepestEdge;
        // Arrays are cloned so later pivots on this basis leave the source basis untouched.
        aqi=(int[])b.aqi.Clone();
        base.O=(BFB[])((VFB)b).O.Clone();
        // Setting this property also resets updatesLeft to the full interval.
        RefactorizationFrequency=b.RefactorizationFrequency;

        if (steepestEdge){
            // The weight vector is copied, and weights then aliases the copy's storage, so updates
            // through weights show up in EdgeWeights.
            weightVector=b.weightVector.ToDenseVector();
            weights=weightVector.Storage.Values;
            workVector=Vector.Create<double>(weights.Length);
        }
    }

    /// <summary>
    /// Sets up a basis made of the last <paramref name="m"/> variables
    /// and sets the type of every other variable from its bounds.
    /// </summary>
    public void HB(int m, double[] lower, double[] upper){
        int n=lower.Length;
        base.O=new BFB[n];

        // Bounds decide the token: no finite bound gives Z, only a finite upper bound gives CB,
        // equal bounds give AB, and otherwise BB.
        for (int k=0; k<n - m; k++)
            if (Double.IsNegativeInfinity(lower[k])) {
                if (!Double.IsPositiveInfinity(upper[k]))
                    base.O[k]=BFB.CB;
                else
                    base.O[k]=BFB.Z;
            } else {
                if (lower[k]==upper[k])
                    base.O[k]=BFB.AB;
                else
                    base.O[k]=BFB.BB;
            }

        // The last m columns start as the basis, in order; with m=3 and n=10, aqi is {7,8,9}.
        aqi=new int[m];

        for (int i=0; i<m; i++){
            base.O[n - m + i]=BFB.O;
            aqi[i]=n - m + i;
        }

        if (steepestEdge){
            weightVector=Vector.Create<double>(m);
            // Every starting weight is 1, the squared norm of a unit column.
            weightVector.SetValue(1.0);
            weights=weightVector.Storage.Values;
            workVector=Vector.Create<double>(weights.Length);
        }
    }

    /// <summary>
    /// Updates the type of each nonbasic variable to match
    /// its current bounds.
    /// </summary>
    internal void HB(double[] ell, double[] u){
        // Set the types for each constraint.
        for (int k=0; k<base.O.Length; k++)
            if (base.O[k]!=BFB.O){
                // Equal bounds always force AB, whatever the previous token was.
                if (ell[k]==u[k])
                    base.O[k]=BFB.AB;
                else
                    switch (base.O[k]){

                    case BFB.AB:
                        // Fixed--may be freed now.
                        if (ell[k]<u[k]){
                            base.O[k]=BFB.BB;
                            goto case BFB.BB;
                        }
                        break;

                    case BFB.BB:
                        // In bounds--may be freed now.
                        if (Extreme.Mathematics.Elementary.IsInfinite(ell[k])){
                            // Lower limit infinite.
                            if (Extreme.Mathematics.Elementary.IsInfinite(u[k]))
                                base.O[k]=BFB.Z;
                            else
                                base.O[k]=BFB.CB;
                        }
                        break;

                    case BFB.CB:
                        // At upper limit.
                        if (Extreme.Mathematics.Elementary.IsInfinite(u[k]))
                        {
                            // Upper limit infinite.
                            if (Extreme.Mathematics.Elementary.IsInfinite(ell[k]))
                                base.O[k]=BFB.Z;
                            else
                                base.O[k]=BFB.BB;
                        }
                        break;

                    case BFB.Z:
                        // Free variable--may be set now.
                        if (Extreme.Mathematics.Elementary.IsFinite(ell[k]))
                            base.O[k]=BFB.BB;
                        break;
                    }
            }
    }

    public virtual bool Z(int LeavingIndex,BFB LeavingToken,
        int EnteringIndex,
        SparseVector<double> B_inv_N_k,SparseVector<double> B_inv_A_j
    )
    {
        // Update edge weights if steepest edge is used.
        if (steepestEdge){
            // The work vector has to be computed before the basis changes, while B_inv_A_j still
            // refers to the old basis.
            if (!AB)
                DB(B_inv_A_j,workVector);
        }

        // Update the basis.
        int p=aqi[LeavingIndex];
        // Token and index updates must happen before GB so that the factorization sees the new
        // basis.
        base.O[p]=LeavingToken;
        aqp.MoveToBound(XFB.Z,p);
        aqp.MoveToBound(XFB.O,EnteringIndex);
        aqi[LeavingIndex]=EnteringIndex;
        base.O[EnteringIndex]=BFB.O;

        // Update the pseudoinverse.
        bool pivoted=GB(LeavingIndex,EnteringIndex,B_inv_N_k);

        // If steepest edge is used, update the weights of the
        // nonbasic vectors.
        if (steepestEdge){
            // Get the pivot element.
            double pivot=B_inv_N_k[LeavingIndex];

            // Compute the remaining steepest edge weight norms
            // that depend on w.
            double gamma_q=B_inv_A_j.NormSquared()/(pivot*pivot);

            // The update is w_k + a_k*(a_k*gamma_q - 2*work_k/pivot), where a_k is entry k of
            // B_inv_N_k.
            double scale=-2.0/pivot;
            foreach (IndexValuePair<double> ivp in B_inv_N_k.NonzeroElements){
                int k=ivp.Index;
                if (k!=LeavingIndex) {
                    // The floor of 1e-4 keeps rounding from driving a weight to zero or below it.
                    weights[k]=Math.Max(1.0e-4,weights[k]
                        +ivp.Value*(ivp.Value*gamma_q
                        +scale*workVector[k])
                    );
                }
            }

            // The new weight for the leaving vector is the squared
            // norm of the vector w divided by the squared pivot.
            weights[LeavingIndex]=gamma_q;
        }
        return pivoted;
    }

    private int[] savedBasis;
    private BFB[] savedTokens;

    public void IB(){
        // The saved arrays are reallocated only when the basis size has changed; otherwise they
        // are overwritten in place.
        if (savedBasis==null || savedBasis.Length!=aqi.Length){
            savedBasis=(int[])aqi.Clone();
            savedTokens=(BFB[])base.O.Clone();
        }
        else{
            Array.Copy(aqi,savedBasis,aqi.Length);
            Array.Copy(base.O,savedTokens,base.O.Length);
        }
    }

    public void JB(){
        // Restoring the saved basis invalidates the factorization, so it is rebuilt at once
        // through MB.
        Array.Copy(savedBasis,aqi,aqi.Length);
        Array.Copy(savedTokens,base.O,base.O.Length);
        updatesLeft=0;
        MB();
    }

    protected void KB(){
        updatesLeft=refactorInterval;
    }

    protected void LB(){
        updatesLeft--;
    }

    protected void IB(int count){
        updatesLeft-=count;
    }

    public bool fsb(){
        // A negative count is also treated as expired, since IB(int) can subtract past zero.
        if (updatesLeft<=0){
            MB();
            return true;
        }

        return false;
    }

    public int UpdateCount{
        get {
            // This counts the updates made since the last reset to the full interval.
            return refactorInterval-updatesLeft;
        }
    }

    public int RefactorizationFrequency{
        get {
            return refactorInterval;
        }

        set {
            refactorInterval=value;
            updatesLeft=refactorInterval;
        }
    }

    public virtual void CB() { }

    public void MB(){
        // Counts refactorizations done through this method, not simplex iterations.
        iterations++;
        FB();
    }

    public int IterationCount{
        get {
            return iterations;
        }
    }
}
}
