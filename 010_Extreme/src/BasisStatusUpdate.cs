namespace Extreme
{
    using System;
    using Extreme.Mathematics;
    using Extreme.Mathematics.LinearAlgebra;

    /// <summary>
    /// Class LPRatioTestSecondPass.
    /// </summary>
    internal class BasisStatusUpdate : RatioTest
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BasisStatusUpdate"/> class.
        /// </summary>
        /// <param name="workspace">The solver workspace.</param>
        public BasisStatusUpdate(SimplexWorkspace workspace)
            : base(workspace)
        {
        }

        /// <summary>
        /// Determines the row that limits the step of the specified variable.
        /// </summary>
        /// <param name="model">The simplex model.</param>
        /// <param name="entering">The index of the entering variable.</param>
        /// <param name="status">The status of the leaving variable.</param>
        /// <returns>Index of the leaving row, or -1 if the bound range of the entering variable is reached first.</returns>
        public override int FindLeavingRow(SimplexModel model, int entering, out BasisStatus status)
        {
            // Plain ratio test with a fixed pivot cutoff of 0.001 and no tolerance on the bounds.
            int leavingRow = -1;
            int rowCount = model.RowCount;
            status = BasisStatus.NotAssigned;
            double range = workspace.UpperBounds[entering] - workspace.LowerBounds[entering];
            // The step direction is negated when the entering variable leaves its lower bound, so
            // that a negative pivot means the basic value moves toward its lower bound.
            double direction = ((BoundedSimplexModel)model).GetStatus(entering) == BasisStatus.NonbasicAtLower ? -1 : 1;
            // The step is capped by the entering variable's own range; if no row limits it sooner,
            // -1 is returned, meaning a bound flip.
            double minRatio = range;
            for (int i = 0; i < rowCount; i++)
            {
                double pivot = workspace.EnteringColumn.GetValue(i) * direction;
                if (Math.Abs(pivot) < 0.001)
                    continue;
                double ratio = pivot < 0.0
                    ? (workspace.BasicLowerBounds.GetValue(i) - workspace.BasicValues.GetValue(i)) / pivot
                    : (workspace.BasicUpperBounds.GetValue(i) - workspace.BasicValues.GetValue(i)) / pivot;
                // The comparison is strict, so on equal ratios the first row found is kept.
                if (ratio < minRatio)
                {
                    leavingRow = i;
                    minRatio = ratio;
                }
            }
            return leavingRow;
        }

        /// <summary>
        /// Determines the basic variable to leave using the first test from textbook.
        /// </summary>
        /// <param name="model">The simplex model.</param>
        /// <param name="bvType">The type of bounds the entering variable goes to.</param>
        /// <param name="reducedCost">The reduced cost of the entering variable.</param>
        /// <param name="ColM">The vector of test coefficients of the basic variables.</param>
        /// <param name="ColV">The entering variable's column.</param>
        /// <param name="theta">The distance to be travelled before a basis change occurs.</param>
        /// <returns>Index of the leaving variable.</returns>
        public override int SelectForLeaving(
            SimplexModel model, BasisStatus bvType, double reducedCost,
            DenseVector<double> ColM, SparseVector<double> ColV, out double theta)
        {
            // Textbook ratio test. Rows whose pivot points away from the bound they would hit are
            // skipped.
            BasisStatus[] basicStatus = ((BoundedSimplexModel)model).BasisStatuses;
            int leavingBV = -1; // Nothing found so far.
            // The sign turns the column into the direction of movement; for example, when the
            // entering variable goes to its lower bound, the sign is +1.
            double sign = (bvType == BasisStatus.NonbasicAtLower) ? 1.0 : -1.0;
            theta = double.MaxValue;
            double bestPivot = 0.0;

            foreach (var element in ColV.NonzeroElements)
            {
                int i = element.Index;
                BasisStatus status = basicStatus[i];
                double pivElem = sign * element.Value;
                switch (status)
                {
                    case BasisStatus.NonbasicAtUpper:
                        if (pivElem <= 1e-7)
                            continue;
                        break;
                    case BasisStatus.NonbasicAtLower:
                        if (pivElem >= -1e-7)
                            continue;
                        break;
                    case BasisStatus.Free:
                        continue;
                }

                // ColM holds each row's distance term, so the ratio is the step at which that row
                // reaches its bound.
                double dTheta = ColM.GetValue(i) / pivElem;
                if (dTheta < theta)
                {
                    theta = dTheta;
                    leavingBV = i;
                    bestPivot = Math.Abs(pivElem);
                }
                else if (dTheta < theta + 1e-12)
                {
                    // Ties are broken in favour of the larger pivot
                    if (Math.Abs(pivElem) > bestPivot)
                    {
                        theta = dTheta;
                        leavingBV = i;
                        bestPivot = Math.Abs(pivElem);
                    }
                }
            }
            // Returns -1 when no row limits the step; theta then stays at double.MaxValue.
            return leavingBV;
        }
    }
}
