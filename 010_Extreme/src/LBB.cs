using System;
using System.Collections.Generic;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Statistics.Random;

namespace Extreme
{
    internal class LBB : JBB
    {
        private PCB<double, int> heap;

        private List<int> candidates = new List<int>();

        public LBB(UBB problem)
            : base(problem)
        {
        }

        private static ExtendedRandom random = new MersenneTwister().AsParallel();

        public override int V(VAB basis, int column, out TP status)
        {
            int result = -1;
            int count = basis.get_FB();
            status = TP.O;
            double range = bhd.bib[column] - bhd.bia[column];
            double sign = ((((UAB)basis).FB(column) != TP.BB) ? 1.0 : -1.0);
            double norm = bhd.bif.Norm();
            double minRatio = range;
            foreach (IndexValuePair nonzeroComponent in bhd.big.NonzeroComponents)
            {
                int index = nonzeroComponent.Index;
                double pivot = nonzeroComponent.Value * sign;
                if (!(Math.Abs(pivot) < bhe))
                {
                    double ratio = ((pivot < 0.0) ? ((bhd.bif.GetValue(index) - bhd.bim.GetValue(index) - bhe - bhf * Math.Abs(bhd.bim.GetValue(index))) / pivot) : ((bhd.bif.GetValue(index) - bhd.bin.GetValue(index) + bhe + bhf * Math.Abs(bhd.bin.GetValue(index))) / pivot));
                    if (ratio < -norm * bhe)
                    {
                        if (bhd.get_PC().get_GB() > 100)
                        {
                            bhd.get_PC().KB();
                        }
                    }
                    else if (ratio <= minRatio)
                    {
                        result = index;
                        minRatio = ratio;
                    }
                }
            }
            double maxPivot = 0.0;
            foreach (IndexValuePair nonzeroComponent2 in bhd.big.NonzeroComponents)
            {
                int index2 = nonzeroComponent2.Index;
                double pivot2 = nonzeroComponent2.Value * sign;
                if (!(Math.Abs(pivot2) < bhe))
                {
                    double ratio2 = ((pivot2 < 0.0) ? ((bhd.bif.GetValue(index2) - bhd.bim.GetValue(index2)) / pivot2) : ((bhd.bif.GetValue(index2) - bhd.bin.GetValue(index2)) / pivot2));
                    if (ratio2 <= minRatio)
                    {
                        double absolutePivot = Math.Abs(pivot2);
                        if (absolutePivot > maxPivot)
                        {
                            result = index2;
                            maxPivot = absolutePivot;
                        }
                    }
                }
            }
            return result;
        }

        public int AB(VAB basis, TP direction, double infeasibility, DenseVector values, SparseVector column, out double step)
        {
            step = 0.0;
            double tolerance = bhd.get_RC();
            TP[] statuses = ((UAB)basis).O;
            int result = -1;
            double sign = ((direction == TP.BB) ? 1.0 : -1.0);
            double remaining = sign * infeasibility;
            if (ReferenceEquals(heap, null))
            {
                heap = new PCB<double, int>(column.NonzeroCount);
            }
            double minRatio = double.MaxValue;
            heap.V();
            foreach (IndexValuePair nonzeroComponent in column.NonzeroComponents)
            {
                int index = nonzeroComponent.Index;
                TP status = statuses[index];
                switch (status)
                {
                    case TP.O:
                        continue;
                    case TP.V:
                        break;
                    case TP.Z:
                        continue;
                }
                double pivot = sign * nonzeroComponent.Value;
                if (status == TP.AB && pivot <= 0.0)
                {
                    continue;
                }
                if (status == TP.BB && pivot >= 0.0)
                {
                    continue;
                }
                double ratio;
                if (pivot < 0.0)
                {
                    ratio = (values.GetValue(index) - tolerance) / pivot;
                }
                else
                {
                    ratio = (values.GetValue(index) + tolerance) / pivot;
                }
                heap.V(ratio, index);
                minRatio = Math.Min(minRatio, ratio);
            }
            while (heap.get_Z() > 0 && remaining >= 0.0)
            {
                KeyValuePair<double, int> keyValuePair = heap.dhd();
                result = keyValuePair.Value;
                remaining -= (bhd.bib[result] - bhd.bia[result]) * Math.Abs(column.GetValue(result));
            }
            if (result >= 0)
            {
                step = sign * values.GetValue(result) / column.GetValue(result);
                if (step < 1E-14)
                {
                    step = bhd.PC(1.0, result, step);
                }
            }
            return result;
        }

        public override int Z(VAB basis, TP direction, double infeasibility, DenseVector values, SparseVector column, out double step)
        {
            if (bhd.bjd)
            {
                return AB(basis, direction, infeasibility, values, column, out step);
            }
            TP[] statuses = ((UAB)basis).O;
            double pivotTolerance = bhd.get_SC();
            double relativeTolerance = bhd.get_TC();
            double feasibilityTolerance = bhd.get_RC();
            int result = -1;
            double sign = ((direction == TP.BB) ? 1.0 : -1.0);
            double bound = double.PositiveInfinity;
            step = double.MaxValue;
            double[] storageArray = values.StorageArray;
            candidates.Clear();
            bool relaxed = bhd.get_PC();
            LV<double> storage = ((TU<double>)column).LF();
            int startIndex = storage.get_V();
            int endIndex = storage.get_Z();
            int[] indexes = storage.get_O();
            double[] componentValues = storage.get_O();
            if (relaxed)
            {
                for (int j = startIndex; j < endIndex; j++)
                {
                    int index = indexes[j];
                    TP status = statuses[index];
                    switch (status)
                    {
                        case TP.O:
                            continue;
                        case TP.V:
                            break;
                        case TP.Z:
                            continue;
                    }
                    double pivot = sign * componentValues[j];
                    if (Math.Abs(pivot) <= pivotTolerance)
                    {
                        continue;
                    }
                    double ratio = 0.0;
                    if (pivot > 0.0)
                    {
                        if (status == TP.BB)
                        {
                            continue;
                        }
                        ratio = (storageArray[index] + feasibilityTolerance) / pivot;
                    }
                    else
                    {
                        if (status == TP.AB)
                        {
                            continue;
                        }
                        ratio = (storageArray[index] - feasibilityTolerance) / pivot;
                    }
                    if (ratio < bound * (1.0 + relativeTolerance))
                    {
                        bound = ratio;
                    }
                    candidates.Add(j);
                }
            }
            else
            {
                for (int k = startIndex; k < endIndex; k++)
                {
                    int index2 = indexes[k];
                    TP status2 = statuses[index2];
                    switch (status2)
                    {
                        case TP.O:
                            continue;
                        case TP.V:
                            if (Math.Abs(storageArray[index2]) > feasibilityTolerance)
                            {
                                return -2;
                            }
                            break;
                        case TP.AB:
                            if (storageArray[index2] < 0.0 - feasibilityTolerance)
                            {
                                return -2;
                            }
                            break;
                        case TP.BB:
                            if (storageArray[index2] > feasibilityTolerance)
                            {
                                return -2;
                            }
                            break;
                        case TP.Z:
                            continue;
                    }
                    double pivot2 = sign * componentValues[k];
                    if (Math.Abs(pivot2) <= pivotTolerance)
                    {
                        continue;
                    }
                    double ratio2 = 0.0;
                    if (pivot2 > 0.0)
                    {
                        if (status2 == TP.BB)
                        {
                            continue;
                        }
                        ratio2 = (storageArray[index2] + feasibilityTolerance) / pivot2;
                    }
                    else
                    {
                        if (status2 == TP.AB)
                        {
                            continue;
                        }
                        ratio2 = (storageArray[index2] - feasibilityTolerance) / pivot2;
                    }
                    if (ratio2 < bound * (1.0 + relativeTolerance))
                    {
                        bound = ratio2;
                    }
                    candidates.Add(k);
                }
            }
            double maxPivot = 0.0;
            step = double.MaxValue;
            foreach (int item in candidates)
            {
                int index3 = indexes[item];
                double pivot3 = sign * componentValues[item];
                if (!(Math.Abs(pivot3) < maxPivot))
                {
                    double ratio3 = storageArray[index3] / pivot3;
                    if (ratio3 <= bound)
                    {
                        step = ratio3;
                        result = index3;
                        maxPivot = Math.Abs(pivot3);
                    }
                }
            }
            if (step < 0.0 - relativeTolerance)
            {
                step = bhd.PC(sign, result, step);
            }
            step *= sign;
            return result;
        }
    }
}
