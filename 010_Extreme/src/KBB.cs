using System;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;

namespace Extreme
{
    internal class KBB : JBB
    {
        public KBB(UBB problem)
            : base(problem)
        {
        }

        public override int V(VAB basis, int column, out TP status)
        {
            int result = -1;
            int count = basis.get_FB();
            status = TP.O;
            double range = bhd.bib[column] - bhd.bia[column];
            double sign = ((((UAB)basis).FB(column) != TP.BB) ? 1.0 : -1.0);
            double minRatio = range;
            for (int i = 0; i < count; i++)
            {
                double pivot = bhd.big.GetValue(i) * sign;
                if (!(Math.Abs(pivot) < 0.001))
                {
                    double ratio = ((pivot < 0.0) ? ((bhd.bif.GetValue(i) - bhd.bim.GetValue(i)) / pivot) : ((bhd.bif.GetValue(i) - bhd.bin.GetValue(i)) / pivot));
                    if (ratio < minRatio)
                    {
                        result = i;
                        minRatio = ratio;
                    }
                }
            }
            return result;
        }

        public override int Z(VAB basis, TP direction, double infeasibility, DenseVector values, SparseVector column, out double step)
        {
            TP[] statuses = ((UAB)basis).O;
            int result = -1;
            double sign = ((direction == TP.BB) ? 1.0 : -1.0);
            step = double.MaxValue;
            double maxPivot = 0.0;
            foreach (IndexValuePair nonzeroComponent in column.NonzeroComponents)
            {
                int index = nonzeroComponent.Index;
                TP status = statuses[index];
                double pivot = sign * nonzeroComponent.Value;
                switch (status)
                {
                    case TP.AB:
                        if (pivot <= 1E-07)
                        {
                            continue;
                        }
                        break;
                    case TP.BB:
                        if (pivot >= -1E-07)
                        {
                            continue;
                        }
                        break;
                    case TP.Z:
                        continue;
                }
                double ratio = values.GetValue(index) / pivot;
                if (ratio < step)
                {
                    step = ratio;
                    result = index;
                    maxPivot = Math.Abs(pivot);
                }
                else if (ratio < step + 1E-12 && Math.Abs(pivot) > maxPivot)
                {
                    step = ratio;
                    result = index;
                    maxPivot = Math.Abs(pivot);
                }
            }
            return result;
        }
    }
}
