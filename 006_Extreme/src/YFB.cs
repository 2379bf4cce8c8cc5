using System;
using System.Collections.Generic;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;


namespace Extreme{
/// <summary>
/// Represents a heuristic used by the simplex algorithm to decide
/// which variables should enter and leave the basis.
/// </summary>
internal class YFB : LGB {

    private DPB<double, int> ratioQueue;
    private List<int>    candidates = new List<int>();
    /// <summary>
    /// Creates a new instance of the <see cref="YFB"/> class.
    /// </summary>
    /// <param name="backend">
    /// The basis factorization with wich this object is associated.
    /// </param>
    public YFB(DualSimplexSolver backend) : base(backend) { }

    /// <summary>
    /// Finds an index of a variable that should enter.
    /// </summary>
    /// <param name="basis">
    /// The current basis.
    /// </param>
    /// <param name="index">
    /// The index of the variable that should leave the basis.
    /// </param>
    /// <param name="leaving">
    /// A variable used to store the variable to be made nonbasic if
    /// no variable should enter.
    /// </param>
    public override int O(WFB basis,int index,out BFB leaving){
        int entering=-1;

        leaving=BFB.O;
        // The initial step bound is the range between the bounds of the leaving variable; it stays
        // infinite if either bound is infinite.
        double beta=simplex.upperBounds[index]-simplex.lowerBounds[index];
        // The sign of the direction flips when the leaving variable sits at its upper bound.
        double phi=(((VFB)basis).HB(index)==BFB.CB ? -1 : 1);
        double leastDeltaODPlusEpsilon=simplex.basicValues.Norm();
        double leastDeltaOD=beta;
        double deltaOD;
        foreach (IndexValuePair<double> ivp in simplex.pivotColumn.NonzeroElements){
            // Skip pivots that are too small.
            int k=ivp.Index;
            double pivot=phi * ivp.Value;
            if (System.Math.Abs(pivot) < primalFeasibilityTolerance)
                continue;

            // Use minimum-ratio rule to compute the minimum step
            // length such that one goes off the feasible region.
            if (pivot < 0){
                // First pass: the tolerances primalFeasibilityTolerance and dualFeasibilityTolerance loosen each bound, which gives the
                // relaxed Harris step limit.
                deltaOD=(simplex.basicValues.GetValue(k)-simplex.basicUpperBounds.GetValue(k)-primalFeasibilityTolerance-dualFeasibilityTolerance*Math.Abs(simplex.basicUpperBounds.GetValue(k)))/pivot;
            }else {
                deltaOD=(simplex.basicValues.GetValue(k)-simplex.basicLowerBounds.GetValue(k)+primalFeasibilityTolerance+dualFeasibilityTolerance*Math.Abs(simplex.basicLowerBounds.GetValue(k)))/pivot;
            }

            // A clearly negative ratio points to numerical drift; after more than 100 updates a
            // refactorization is forced.
            if (deltaOD < -leastDeltaODPlusEpsilon*primalFeasibilityTolerance){
                // This should probably not happen.
                if (simplex.Basis.UpdateCount>100) simplex.Basis.MB();
                continue;
            }
            if (deltaOD <= leastDeltaOD){
                entering=k;
                leastDeltaOD=deltaOD;
            }
        }

        // Among the candidates within the step length, choose the
        // one with the largest pivot.
        double max_pivot=0;
        // Second pass: exact ratios within the relaxed limit are compared, and the largest pivot
        // wins for stability.
        foreach (IndexValuePair<double> ivp in simplex.pivotColumn.NonzeroElements){
            int k=ivp.Index;
            double pivot=phi * ivp.Value;
            if (System.Math.Abs(pivot) < primalFeasibilityTolerance)
                continue;

            if (pivot < 0){
                deltaOD=(simplex.basicValues.GetValue(k)-simplex.basicUpperBounds.GetValue(k))/pivot;
            }else {
                deltaOD=(simplex.basicValues.GetValue(k)-simplex.basicLowerBounds.GetValue(k))/pivot;
            }

            // Rows the first pass skipped as clearly negative stay skipped here.
            if (deltaOD <= leastDeltaOD && deltaOD >= -leastDeltaODPlusEpsilon*primalFeasibilityTolerance && System.Math.Abs(pivot)>max_pivot){
                entering=k;
                max_pivot=Math.Abs(pivot);
            }
        }

        return entering;
    }

    public int BB(WFB basis,BFB leaving,double pivotTolerance,
        DenseVector<double> component,
        SparseVector<double> b_inv_u,
        out double step_length)
    {
        // Use Harris' ratio test.
        //
        // It is assumed that the current basis is primal feasible.
        double[] v=component.Storage.Values;

        // The maximum step length.
        step_length=0.0;

        // infinetisimal is used for detecting infinetisimal step lengths.
        double infinetisimal=0.0;

        BFB[] tokens=((VFB)basis).O;

        int result=-1;
        double phi=leaving==BFB.CB ? 1.0 : -1.0;
        // max_y is the remaining pivot budget; each bounded variable passed takes away its range
        // times its coefficient.
        double max_y=phi * pivotTolerance;

        if (ratioQueue==null)
            ratioQueue=new DPB<double, int>(b_inv_u.NonzeroCount);

        // The queue is reused between calls, so it must be emptied first.
        ratioQueue.Z();

        // Compute the maximum angle.
        foreach (IndexValuePair<double> ivp in b_inv_u.NonzeroElements){
            int q=ivp.Index;

            BFB phi_q=tokens[q];

            // Basic and fixed variables cannot bound the step.
            if (phi_q==BFB.O || phi_q==BFB.AB)
                continue;

            double phi_y=phi * ivp.Value;
            if (phi_q==BFB.BB && phi_y <= 0.0){
                continue;
            }

            if (phi_q==BFB.CB && phi_y >= 0.0){
                continue;
            }
            double epsilon;

            if (phi_y<0.0) {
                epsilon=(v[q]-infinetisimal)/phi_y;
            }else {
                epsilon=(v[q]+infinetisimal)/phi_y;
            }

            ratioQueue.Z(epsilon,q);
        }

        // Go through the variables in ascending order until we reach one
        // where the maximum step (lambda * y) cannot fit within the
        // bounds.
        while (ratioQueue.AB > 0 && max_y >= 0.0){
            // Retrieve the next variable.
            KeyValuePair<double, int> kvp=ratioQueue.fvd();
            result=kvp.Value;

            double upper=simplex.upperBounds[result];
            double lower=simplex.lowerBounds[result];
            // An infinite bound ends the scan, and that variable is the one that leaves.
            if (!Elementary.IsFinite(upper) ||
                !Elementary.IsFinite(lower))
                break;

            max_y-=(upper-lower) * Math.Abs(b_inv_u.GetValue(result));
        }

        // Return the step of the leaving variable and the index
        // of the leaving variable.
        if (result >= 0){
            step_length=v[result] / b_inv_u.GetValue(result);
            // Steps below 1e-14 are treated as degenerate and handed to simplex.RG for adjustment.
            if (step_length<1e-14) {
                step_length=simplex.AdjustCostsForPivot(1.0,result,step_length);
            }
        }

        return result;
    }

    private double BB(WFB basis,double phi,double[] v,SparseVector<double> b_inv_u){
        double tolerance=simplex.PivotTolerance;
        double phaseOnePerturbation=simplex.ZeroTolerance;
        double smallestPerturbation=simplex.DualFeasibilityTolerance;
        double result=Double.MaxValue;

        BFB[] tokens=((VFB)basis).O;
        NJB<double> ni=((LJB<double>)b_inv_u).RF();
        int nb=ni.Z;
        int np=ni.AB;
        int[] nis=ni.O;
        double[] nd=ni.Values;

        // The loop only visits the stored nonzero range [nb, np) of the indexed vector.
        for (int p=nb; p < np; p++){
            int q=nis[p];

            BFB phi_q=tokens[q];
            if (phi_q==BFB.O || phi_q==BFB.AB)
                continue;

            double phi_y=phi * nd[p];
            double x;

            // These are safe to do, since we avoid dividing with zero.
            if (phi_y > tolerance && phi_q!=BFB.CB){
                x=(v[q]+smallestPerturbation)/phi_y;
            }else if (phi_y < -tolerance && phi_q!=BFB.BB){
                x=(v[q]-smallestPerturbation)/phi_y;
            } else{
                continue;
            }

            if (x < result){
                result=x;
            }
            // Positions in the nonzero storage are recorded, not column indices; the caller maps
            // them back through nis.
            candidates.Add(p);
        }

        return result;
    }

    private double CB(WFB basis,double phi,double[] v,SparseVector<double> b_inv_u){
        double tolerance=simplex.PivotTolerance;
        double phaseOnePerturbation=simplex.ZeroTolerance;
        double smallestPerturbation=simplex.DualFeasibilityTolerance;
        double result=Double.MaxValue;

        BFB[] tokens=((VFB)basis).O;
        NJB<double> ni=((LJB<double>)b_inv_u).RF();
        int np=ni.AB;
        int[] nis=ni.O;
        double[] nd=ni.Values;

        for (int s=ni.Z; s < np; s++){
            int q=nis[s];

            double xq;
            switch (tokens[q]) {
            case BFB.Z:
                // Any variable outside its bounds by more than the perturbation makes the result
                // -2.
                if ((xq=v[q]) > smallestPerturbation
                    || xq < -smallestPerturbation)
                    return -2;

                break;
            case BFB.BB:
                if ((xq=v[q]) < -smallestPerturbation)
                    return -2;

                break;
            case BFB.CB:
                if ((xq=v[q]) > smallestPerturbation)
                    return -2;

                break;
            default:
                continue;
            }
            double phi_y=phi * nd[s];

            double x;
            BFB phi_q=tokens[q];

            // These are safe to do, since we avoid dividing with zero.
            if (phi_y > tolerance && phi_q!=BFB.CB){
                x=(xq+smallestPerturbation)/phi_y;
            }else if (phi_y < -tolerance && phi_q!=BFB.BB){
                x=(xq-smallestPerturbation)/phi_y;
            } else{
                continue;
            }

            candidates.Add(s);
            if (x < result){
                result=x;
            }
        }

        return result;
    }

    public override int Z(WFB basis,BFB leaving,double pivotTolerance,
        DenseVector<double> component,SparseVector<double> b_inv_u,
        out double stepLength)
    {
        // When simplex.flipBoundsOnUpdate is set, the Harris test in BB is used instead.
        if (simplex.flipBoundsOnUpdate)
            return BB(basis,leaving,pivotTolerance,component,b_inv_u,
                out stepLength);

        double phaseOnePerturbation=simplex.ZeroTolerance;

        int result=-1;

        double phi=(leaving==BFB.CB ? 1.0 : -1.0);
        double estimated_step_length=Double.PositiveInfinity;
        stepLength=Double.MaxValue;
        double[] v=component.Storage.Values;

        candidates.Clear();
        // Find smallest step that will take any variable to a bound.
        if (simplex.InAuxiliaryPhase){
            estimated_step_length=BB(basis,phi,v,b_inv_u);
        }else{
            estimated_step_length=CB(basis,phi,v,b_inv_u);
        }

        double max_pivot=0.0;
        NJB<double> ni=((LJB<double>)b_inv_u).RF();
        int[] nis=ni.O;
        double[] nd=ni.Values;

        // Find variables that will go to a bound without going
        // outside the other bound.
        stepLength=Double.MaxValue;
        foreach (int p in candidates){
            int q=nis[p];

            double pivot=phi * nd[p];
            // Among candidates within the estimated step, later ones replace earlier ones only if
            // their pivot is at least as large.
            if (System.Math.Abs(pivot) < max_pivot)
                continue;

            double step_candidate=v[q] / pivot;
            if (step_candidate <= estimated_step_length){
                stepLength=step_candidate;
                result=q;

                max_pivot=System.Math.Abs(pivot);
            }
        }

        if (stepLength < -phaseOnePerturbation){
            stepLength=simplex.AdjustCostsForPivot(phi,result,stepLength);
        }

        // The step is returned in the caller's orientation, undoing the phi sign applied to the
        // pivots.
        stepLength=phi * stepLength;
        return result;
    }
}
}
