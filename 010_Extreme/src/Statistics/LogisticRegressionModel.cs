using System;
using System.Collections.Generic;
using System.Linq;
using Extreme.Statistics.Tests;
using Extreme.Collections;
using Extreme.DataAnalysis;
using Extreme.DataAnalysis.Models;
using Extreme.Mathematics;
using Extreme.Mathematics.LinearAlgebra;
using Extreme.Mathematics.LinearAlgebra.Implementation;
using Extreme.Mathematics.EquationSolvers;
using Extreme.Statistics.Distributions;

#if !WINDOWS_PHONE
using System.Threading.Tasks;
#endif

namespace Extreme.Statistics
{
    /// <summary>
    /// Represents the result of a logistic regression model.
    /// </summary>
    public class LogisticRegressionModel : ClassificationModel
    {
        LogisticRegressionMethod method;
        LogisticRegressionModel(): base(ModelInput.CreateEmpty(), ModelStatus.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the LogisticRegressionModel class for a model that has already
        /// been computed.
        /// </summary>
        public LogisticRegressionModel(
            ModelInput specification, Vector<double> parameters, 
            SymmetricMatrix<double> covarianceMatrix, int degreesOfFreedom, 
            double standardError): base(specification, ModelStatus.Deployed)
        {
            this.parameters = new ParameterVector(parameters, covarianceMatrix,
                new StudentTDistribution(degreesOfFreedom));
        }

        /// <summary>
        /// Initializes a new instance of the LogisticRegressionModel class.
        /// </summary>
        public LogisticRegressionModel(IDataFrame dataFrame, 
            string dependentVariable, params string[] independentVariables)
            : this()
        {
            Data.Targets.Populate(dataFrame, dependentVariable);
            Data.Features.Populate(dataFrame, false, independentVariables);
        }

        /// <summary>
        /// Initializes a new instance of the LogisticRegressionModel class.
        /// </summary>
        [Obsolete("Use the DataFrame.FromDataTable method to convert the data table to a data frame.")]
        public LogisticRegressionModel(System.Data.DataTable data,
            string dependentVariable, string[] independentVariables) : this()
        {
            var dataFrame = DataFrame.FromDataTable(data);
            Data.Targets.Populate(dataFrame, dependentVariable);
            Data.Features.Populate(dataFrame, false, independentVariables);
        }

        /// <summary>
        /// Initializes a new instance of the LogisticRegressionModel class.
        /// </summary>
        public LogisticRegressionModel(Vector<double> dependentData, Matrix<double> independentData, Vector<double> weights = null)
            : this()
        {
            Data.Targets.Populate(dependentData);
            Data.Features.Populate(independentData, true);
            Data.Weights.Populate(weights);
        }

        /// <summary>
        /// Initializes a new instance of the LogisticRegressionModel class.
        /// </summary>
        public LogisticRegressionModel(ICategoricalVector dependentVariable, 
            Vector<double>[] independentVariables, Vector<double> weights = null,
            LogisticRegressionMethod method = LogisticRegressionMethod.Binary): this()
        {
            Data.Targets.Populate(dependentVariable);
            Data.Features.Populate(independentVariables, false);
            Data.Weights.Populate(weights);

            if (method == LogisticRegressionMethod.Binary)
            {
                if (dependentVariable.CategoryIndex.Length != 2)
                {
                    throw new ArgumentException("The dependent variable in a binary " +
                        "logistic regression must have exactly two levels.");
                }
            }
            else if (dependentVariable.CategoryIndex.Length < 2)
            {
                throw new ArgumentException("The dependent variable in a logistic regression " +
                    "must have at least two levels.");
            }

            this.method = method;
        }

        /// <summary>
        /// Initializes a new instance of the LogisticRegressionModel class.
        /// </summary>
        public LogisticRegressionModel(ICategoricalVector dependentVariable,
            params Vector<double>[] independentVariables) : this()
        {
            Data.Targets.Populate(dependentVariable);
            Data.Features.Populate(independentVariables, false);

            method = LogisticRegressionMethod.Binary;
        }

        static double ComputeLogit(double x)
        {
            return 1.0 / (1.0 + Math.Exp(-x));
        }

        /// <summary>
        /// Gets or sets the logistic regression method.
        /// </summary>
        public LogisticRegressionMethod Method
        {
            get { return this.method; }
            set { this.method = value; }
        }

        /// <summary>
        /// Gets the parameters of the model.
        /// </summary>
        /// <remarks>
        /// To ease testing, all parameter estimates, including the constant,
        /// are provided by this property. Another reason for this is that, in a
        /// nominal logistic model, the number of parameters is not equal to 
        /// the number of predictors.
        /// </remarks>
        public ParameterVector Parameters
        {
            get { return this.parameters; }
            protected internal set { this.parameters = value; this.ParameterValues = value.Values; }
        }
        ParameterVector parameters;

        /// <summary>
        /// Gets the covariance matrix of the parameter estimates.
        /// </summary>
        [Obsolete("Use the CovarianceMatrix property of the Parameters property instead.")]
        public SymmetricMatrix<double> CovarianceMatrix
        {
            get { return this.parameters.CovarianceMatrix; }
        }

        /// <summary>
        /// Gets the dependent variable in the regression.
        /// </summary>
        public ICategoricalVector DependentVariable { get { return this.Data.Targets.AsCategorical(); } }

        /// <summary>
        /// Gets the independent variables in the regression.
        /// </summary>
        public Matrix<double> IndependentVariables { get { return this.Data.Features.AsMatrix(); } }

        /// <summary>
        /// Performs the actual computation of the parameters according to
        /// the specified model parameters.
        /// </summary>
        protected override void FitCore(ModelInput input, ParallelOptions parallelOptions)
        {
            var X = input.Features.AsMatrix();
            int N = X.RowCount;
            int K = X.ColumnCount;
            if (N < K)
                throw new InsufficientDataException(K, N);

            ComputationEngine engine;

            // The automatic method (the default) is binary for a response with two categories, nominal otherwise.
            if (this.method == LogisticRegressionMethod.Automatic)
                this.method = input.Targets.AsCategorical().CategoryIndex.Length == 2
                    ? LogisticRegressionMethod.Binary : LogisticRegressionMethod.Nominal;

            switch (this.method)
            {
                case LogisticRegressionMethod.Binary:
                    engine = new BinaryLogisticRegressionEngine(this);
                    break;

                case LogisticRegressionMethod.Nominal:
                    engine = new NominalLogisticRegressionEngine(this);
                    break;

                default:
                    throw new InvalidOperationException(
                        "Only binary and nominal logistic regression are supported.");
            }

            engine.Compute(input);
        }

        #region IModel Members

        /// <summary>
        /// Gets the value of the parameter of the model.
        /// </summary>
        [Obsolete("Use the ParameterValues property instead.")]
        public Vector<double> BestFitParameters
        {
            get
            {
                if (!Computed)
                    throw Model.NotComputedException();

                return this.ParameterValues;
            }
        }

        Vector<double> bestFitTermParameters;
        /// <summary>
        /// The intercepts for each level.
        /// </summary>
        Vector<double> InterceptParameters
        {
            get
            {
                if (bestFitTermParameters == null)
                {
                    int K = this.CategoryIndex.Length - 1;

                    this.bestFitTermParameters = this.ParameterValues.GetSlice(
                        new Slice(K, 0, this.ParameterValues.Length / K), Intent.ReadOnly);
                }

                return this.bestFitTermParameters;
            }
        }

        Matrix<double> bestFitLogOddsParameters;
        /// <summary>
        /// The parameters arranged with one column for each level.
        /// </summary>
        Matrix<double> LogOddsParameters
        {
            get
            {
                if (this.bestFitLogOddsParameters == null)
                {
                    int K = this.CategoryIndex.Length - 1;
                    this.bestFitLogOddsParameters = this.ParameterValues.Reshape(
                        this.ParameterValues.Length / K, K);
                }

                return this.bestFitLogOddsParameters;
            }
        }

        Matrix<double> logOddsParameters;
        /// <summary>
        /// The log-odds parameters without the intercepts.
        /// </summary>
        Matrix<double> LogOddsCoefficients
        {
            get
            {
                if (this.logOddsParameters == null)
                {
                    var m1 = LogOddsParameters;
                    this.logOddsParameters = m1.GetSubmatrix(1, m1.RowCount - 1, 0, m1.ColumnCount - 1);
                }

                return this.logOddsParameters;
            }
        }

        /// <summary>
        /// Predicts probabilities, given a feature set.
        /// </summary>
        protected override Vector<double> PredictProbabilitiesCore(Vector<double> features,
            Vector<double> probabilities, bool modelFeaturesOnly, bool includesIntercept)
        {
            if (!modelFeaturesOnly)
                features = features[ModelSubset];

            if (probabilities == null)
                probabilities = Vector.Create<double>(CategoryIndex.Length);

            // Binary regression is a special case that can be computed
            // faster and directly (no division by sum of exponentials required).
            if (probabilities.Length == 2)
            {
                // http://en.wikipedia.org/wiki/Logistic_regression#Logit
                var y = ComputeLogit(includesIntercept ?
                    this.ParameterValues.DotProduct(features) :
                    this.ParameterValues[0] + Coefficients.DotProduct(features));
                probabilities.SetValue(1.0 - y, 0);
                probabilities.SetValue(y, 1);
                return probabilities;
            }
            else
            {
                probabilities[probabilities.Length - 1] = 1.0;
                // Note that the probabilities of all other levels are stored
                // as the odds for the corresponding level!
                // The put series contains the odds of the other levels, relative
                // to the probability of the remaining level.
                var oddsVector = probabilities.GetSlice(0, probabilities.Length - 2);

                // odds(that j'th response) = probability(that jth level) / probability(last level);
                // for the different levels.
                // log(odds(that jth response)) = transpose(transpose(parameter-set for jth response)) * feature; for the different levels.
                // Therefore, when we store the exponentials of above series in a matrix B,
                // we have the relationship: A = B * C,
                // where A is a matrix of odds and
                //       C is a feature array.
                if (includesIntercept)
                {
                    var l = Matrix.MultiplyInto(LogOddsParameters, TransposeOperation.Transpose, features, oddsVector);
                }
                else
                {
                    var l = InterceptParameters.CopyTo(oddsVector)
                        .AddProductInPlace(LogOddsCoefficients, TransposeOperation.Transpose, features);
                }

                oddsVector.MapInPlace(Math.Exp);
                // Get the probabilities themselves. These are odds of a single alternative
                // are divided by the sum of the odds of all alternatives.
                var p = probabilities.DivideInPlace(probabilities.Sum());

                return probabilities;
            }
        }

        /// <summary>
        /// Predicts probabilities, given a feature set.
        /// </summary>
        protected override Matrix<double> PredictProbabilitiesCore(Matrix<double> features,
            Matrix<double> probabilities, bool modelFeaturesOnly, bool includesIntercept)
        {
            if (!modelFeaturesOnly)
                features = features.GetColumns(ModelSubset);

            if (probabilities == null)
                probabilities = Matrix.Create<double>(features.RowCount, CategoryIndex.Length);

            // Binary regression is a special case that can be computed
            // faster and directly (no division by sum of exponentials required).
            if (probabilities.ColumnCount == 2)
            {
                // http://en.wikipedia.org/wiki/Logistic_regression#Logit
                var p = probabilities.GetColumn(1);
                if (includesIntercept)
                {
                    var l = Matrix.MultiplyInto(features, this.ParameterValues, p);
                }
                else
                {
                    var l = p.SetValue(this.ParameterValues[0])
                        .AddProductInPlace(features, Coefficients);
                }

                var odds = p.MapInPlace(LogisticRegressionModel.ComputeLogit);
                var y = Vector.SubtractInto(1.0, p, probabilities.GetColumn(0));
                return probabilities;
            }
            else
            {
                var zero = probabilities.GetColumn(probabilities.ColumnCount - 1).SetValue(1.0);
                // Note that the probabilities of all other levels are stored
                // as the odds for the corresponding level!
                // The put series contains the odds of the other levels, relative
                // to the probability of the remaining level.
                var p = probabilities.GetColumns(0, probabilities.ColumnCount - 2);

                // odds(that j'th response) = probability(that jth level) / probability(last level);
                // for the different levels.
                // log(odds(that jth response)) = transpose(transpose(parameter-set for jth response)) * feature; for the different levels.
                // Therefore, when we store the exponentials of above series in a matrix B,
                // we have the relationship: A = B * C,
                // where A is a matrix of odds and
                //       C is a feature array.
                if (includesIntercept)
                {
                    var r7 = Matrix.MultiplyInto(features, LogOddsParameters, p);
                }
                else
                {
                    var b = InterceptParameters;
                    for (int i = 0; i < p.ColumnCount; i++)
                    {
                        var r = p.GetColumn(i).SetValue(b[i]);
                    }
                    var r2 = p.AddProductInPlace(features, LogOddsCoefficients);
                }

                var r3 = p.MapInPlace(Math.Exp);
                // Get the probabilities themselves. These are odds of a single alternative
                // are divided by the sum of the odds of all alternatives.
                var r4 = probabilities.UnscaleRowsInPlace(probabilities.GetRowSums());

                return probabilities;
            }
        }

        /// <summary>
        /// Predicts a response, given a feature set.
        /// </summary>
        protected override int PredictCore(Vector<double> features, 
            bool modelFeaturesOnly, bool includesIntercept)
        {
            if (!modelFeaturesOnly)
                features = features[ModelSubset];

            if (this.CategoryIndex.Length == 2)
            {
                // http://en.wikipedia.org/wiki/Logistic_regression#Logit
                var y = includesIntercept ?
                    this.ParameterValues.DotProduct(features) :
                    this.ParameterValues[0] + Coefficients.DotProduct(features);
                return 1 - (y < 0.0 ? 1 : 0);
            }
            else
            {
                return base.PredictCore(features, false, includesIntercept);
            }
        }

        /// <summary>
        /// Predicts a collection of responses, given a feature matrix.
        /// </summary>
        protected override CategoricalVector<int> PredictCore(Matrix<double> features, 
            bool modelFeaturesOnly, bool includesIntercept)
        {
            return base.PredictCore(features, modelFeaturesOnly, includesIntercept);
        }

        /// <summary>
        /// Computes the information matric of the regression.
        /// </summary>
        public SymmetricMatrix<double> GetInformationMatrix()
        {
            if (!Computed)
                throw Model.NotComputedException();

            return (SymmetricMatrix<double>)this.Parameters.CovarianceMatrix.GetInverse();
        }

        AlgorithmStatus convergenceStatus;
        /// <summary>
        /// Gets the status of convergence of the algorithm.
        /// </summary>
        public AlgorithmStatus ConvergenceStatus
        {
            get { return this.convergenceStatus; }
        }

        double baseLogLikelihood = 1.0;
        /// <summary>
        /// Returns the log-likelihood of the model with only a constant.
        /// </summary>
        public double GetBaseLogLikelihood()
        {
            if (!Computed)
                throw Model.NotComputedException();

            return baseLogLikelihood; 
        }

        /// <summary>
        /// Gets the result of the likelihood ratio test for the model.
        /// This is the likelihood ratio test between 
        /// the current model and a similar model with only a constant.
        /// </summary>
        public SimpleHypothesisTest GetLikelihoodRatioTest()
        {
            if (!Computed)
                throw Model.NotComputedException();

            switch (method)
            {
                case LogisticRegressionMethod.Binary:
                    return new SimpleHypothesisTest(
                        2 * (LogLikelihood - GetBaseLogLikelihood()),
                        new ChiSquareDistribution(ParameterValues.Count - 1));

                case LogisticRegressionMethod.Nominal:
                    int n = this.DependentVariable.CategoryIndex.Length;
                    return new SimpleHypothesisTest(
                        2 * (LogLikelihood - GetBaseLogLikelihood()),
                        new ChiSquareDistribution(ParameterValues.Count - (n - 1)));

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Gets the result of the likelihood ratio test for the model.
        /// The model must be nested in the present model.
        /// </summary>
        public SimpleHypothesisTest GetLikelihoodRatioTest(LogisticRegressionModel nestedModel)
        {
            if (nestedModel == null)
                throw new ArgumentNullException("nestedModel");

            if (!Computed)
                throw Model.NotComputedException();

            if (!nestedModel.Computed)
                throw Model.NotComputedException();

            if(!this.Contains(nestedModel))
                throw new InvalidOperationException();

            // -2 log ( the likelihood of the nested model divided by the likelihood of the present model) 
            // is distributed as a chi square distribution
            // 
            // Since the likelihood is the exp(sum of independent likelihoods of items),
            // -2 times the log of it is just -2 * sum of independent likelihoods of items.
            return new SimpleHypothesisTest(
                2 * (LogLikelihood - nestedModel.LogLikelihood),
                new ChiSquareDistribution(ParameterValues.Count - 
                    nestedModel.ParameterValues.Count));
        }
        
        /// <summary>
        /// Gets the result of the Wald test for the model.
        /// </summary>
        public SimpleHypothesisTest GetWaldTest()
        {
            if (!Computed)
                throw Model.NotComputedException();

            var invIndef = (Matrix<double>)this.GetInformationMatrix();

            var dotProd = invIndef * ParameterValues;

            return new SimpleHypothesisTest(dotProd.DotProduct(ParameterValues),
                new ChiSquareDistribution(dotProd.Length));
        }

        /// <summary>
        /// Gets the result of the goodness of fit test based on residuals.
        /// </summary>
        public SimpleHypothesisTest GetPearsonGoodnessOfFitTest()
        {
            if (!Computed)
                throw Model.NotComputedException();

            var levelIndexes = DependentVariable.LevelIndexes;
            double sum = 0;
            var predictedProb = this.PredictedProbabilities.Columns[1];
            for (int i = 0; i < levelIndexes.Length; ++i)
            {
                var residual = levelIndexes[i] - predictedProb[i];
                sum += residual * residual / (predictedProb[i] * (1.0 - predictedProb[i]));
            }
            // http://support.sas.com/documentation/cdl/en/statug/63962/HTML/default/viewer.htm#statug_logistic_sect013.htm
            var df = (levelIndexes.Length - ParameterValues.Count - 1);
            return new SimpleHypothesisTest(sum, 
                new ChiSquareDistribution(df));
        }

        /// <summary>
        /// Gets the result of the Wald test for the specified parameters.
        /// </summary>
        public SimpleHypothesisTest GetWaldTest(int[] indexes)
        {
            if (!Computed)
                throw Model.NotComputedException();

            if (indexes == null)
                throw new ArgumentNullException("indexes");

            var levelIndexes = DependentVariable.LevelIndexes;
            DenseVector<double> all_zero_but_test_quantities = Vector.Create<double>(ParameterValues.Length);
            ArrayExtensions.CheckInterval(indexes, 0, ParameterValues.Length);
            for (int i = 0; i < indexes.Length; ++i)
            {
                all_zero_but_test_quantities[indexes[i]] = ParameterValues[indexes[i]];
            }

            var invIndef = (Matrix<double>)this.GetInformationMatrix();

            var dotProd = invIndef* ParameterValues;

            return new SimpleHypothesisTest(dotProd.DotProduct(ParameterValues),
                new ChiSquareDistribution(indexes.Length));
        }

        /// <summary>
        /// Gets the McFadden pseudo R squared value.
        /// </summary>
        public double GetMcFaddenPseudoRSquared()
        {
            if (!Computed)
                throw Model.NotComputedException();

            return 1 - LogLikelihood / GetBaseLogLikelihood();
        }

        /// <summary>
        /// Gets the Cox and Snell pseudo R squared value.
        /// </summary>
        public double GetCoxAndSnellPseudoRSquared()
        {
            if (!Computed)
                throw Model.NotComputedException();

            return 1 - Math.Exp(-2 * (LogLikelihood - GetBaseLogLikelihood()) / NumberOfObservations);
        }

        /// <summary>
        /// Gets the Nagelkerke pseudo R squared value.
        /// </summary>
        public double GetNagelkerkePseudoRSquared()
        {
            if (!Computed)
                throw Model.NotComputedException();

            return GetCoxAndSnellPseudoRSquared() / 
                (1 - Math.Exp(2.0 * GetBaseLogLikelihood() / NumberOfObservations));
        }
        #endregion

        /// <summary>
        /// Computes a binary logistic regression.
        /// </summary>
        class BinaryLogisticRegressionEngine : ComputationEngine
        {
            LogisticRegressionModel model;
            public BinaryLogisticRegressionEngine(LogisticRegressionModel model)
            {
                this.model = model;
            }

            int M;
            int N;
            Vector<double> predictedProbabilities;
            Vector<double> residuals;
            Vector<double> zeroProb;

            Vector<double> Evaluate(Vector<double> input, Vector<double> output)
            {            
                if (output == null)
                    output = Vector.Create<double>(M);

                var r1 = Matrix.MultiplyInto(Feature, input, predictedProbabilities);
                var r2 = predictedProbabilities.MapInPlace(LogisticRegressionModel.ComputeLogit);

                Vector.SubtractInto(predictedProbabilities, zeroProb, residuals);
                if (Weight != null)
                    residuals.ElementwiseMultiplyInPlace(Weight);

                Matrix.MultiplyInto(Feature, TransposeOperation.Transpose, residuals, output);
                return output;
            }

            Matrix<double> Jacobian(Vector<double> input, Matrix<double> output)
            {
                // Assure correct dimension
                var maxLLF = output as SymmetricMatrix<double>;
                if (maxLLF == null)
                {
                    maxLLF = Matrix.CreateSymmetric<double>(M);
                }
                else
                {
                    maxLLF.SetToZero();
                }

                int i = 0;

                if (Weight == null)
                {
                    foreach (var row in Feature.Rows)
                    {
                        maxLLF.AddOuterProduct(
                            predictedProbabilities[i] * (1.0 - predictedProbabilities[i]), row);
                        i++;
                    }
                }
                else
                {
                    foreach (var row in Feature.Rows)
                    {
                        maxLLF.AddOuterProduct(
                            Weight[i] * predictedProbabilities[i] * (1.0 - predictedProbabilities[i]), row);
                        i++;
                    }
                }

                return maxLLF;
            }

            /// <summary>
            /// Performs computations for binary logistic regression.
            /// </summary>
            public override void Compute(ModelInput input)
            {
                PrepareData(input);

                model.CategoryIndex = Dependent.CategoryIndex;
                zeroProb = Dependent.WithCategories(
                    new double[] { 0, 1 });       

                M = Feature.ColumnCount;
                N = Feature.RowCount;
                int degreesOfFreedom = N - M;

                var probabilities = Matrix.Create<double>(N, 2);
                predictedProbabilities = probabilities.GetColumn(1);
                var probResiduals = Matrix.Create<double>(N, 2);
                residuals = probResiduals.GetColumn(1);

                var initialGuess = Vector.Create<double>(M, new Func<int, double>(GetInitialGuess),
                    ArrayMutability.MutableValues);
                initialGuess[0] = -initialGuess.Sum();

                var systemSolver = new DoglegSystemSolver();
                systemSolver.TargetFunction = Evaluate;
                systemSolver.JacobianFunction = Jacobian;
                systemSolver.InitialGuess = initialGuess;
                var solution = systemSolver.Solve();
                var maxParmAr = systemSolver.CurrentPoint;
                model.convergenceStatus = systemSolver.Status;
                Evaluate(maxParmAr, null);
                var maxLLF = Jacobian(maxParmAr, null);

                var invLLF = (SymmetricMatrix<double>)maxLLF.GetInverse();

                // For the final result, we'll take the actual names and
                // build new terms if there are any nominal levels.
                var termList = input.Features.Schema.ListUsedTerms();
                model.ModelSchema = termList;
                var names = termList.GetIndex(false);

                model.Parameters = CreateParameterVector(names, maxParmAr, invLLF, degreesOfFreedom, true);
                model.ProbabilityResiduals = probResiduals;

                Vector.SubtractInto(1.0, predictedProbabilities, probabilities.GetColumn(0));

                model.Predictions = Dependent.CategoryIndex.MakeVector(
                    probabilities.ReduceRows<int>(Vector.MaxIndex<double>));

                // Set the predicted probabilities
                model.PredictedProbabilities = probabilities;

                // Set the log likelihood
                model.baseLogLikelihood = BaseLogLikelihood();
                model.LogLikelihood = ComputeLogLikelihood();
            }

            /// <summary>
            /// Computes the log-likelihood of the model.
            /// </summary>
            double ComputeLogLikelihood()
            {
                var levelIndexes = Dependent.LevelIndexes;

                double result = 0.0;
                if (Weight != null)
                {
                    for (int i = 0; i < Dependent.Length; ++i)
                    {
                        var yi = levelIndexes[i];

                        if (yi != 0.0)
                        {
                            result += Weight[i] * yi * Math.Log(
                                predictedProbabilities[i]);
                        }

                        if (yi != 1.0)
                        {
                            result += Weight[i] * (1.0 - yi) * Math.Log(
                                1.0 - predictedProbabilities[i]);
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < Dependent.Length; ++i)
                    {
                        var yi = levelIndexes[i];

                        if (yi != 0.0)
                            result += yi * Math.Log(predictedProbabilities[i]);

                        if (yi != 1.0)
                            result += (1.0 - yi) * Math.Log(1.0 - predictedProbabilities[i]);
                    }
                }

                return result;
            }

            /// <summary>
            /// Computes the base log likelihood.
            /// </summary>
            double BaseLogLikelihood()
            {
                var levelIndexes = Dependent.LevelIndexes;
                double sumWeight;
                double sumLevelIndexes;

                if (Weight != null)
                {
                    sumWeight = Weight.Sum();
                    sumLevelIndexes = levelIndexes.Cast<double>().DotProduct(Weight);
                }
                else
                {
                    sumWeight = Dependent.Length;
                    sumLevelIndexes = levelIndexes.Sum();
                }

                double frac = (double)sumLevelIndexes / sumWeight;
                return sumLevelIndexes * Math.Log(frac) + (sumWeight - sumLevelIndexes) * Math.Log(1.0 - frac);
            }

            // Xij / max(1, s(Xj))
            double GetInitialGuess(int columnIndex)
            {
                if (columnIndex == 0)
                {
                    return 0.0;
                }
                else
                {
                    return 1.0 / (M *
                        Math.Max(1.0, Stats.StandardDeviation(Feature.Columns[columnIndex])));
                }
            }
        }

        /// <summary>
        /// Computes a nominal logistic regression.
        /// </summary>
        class NominalLogisticRegressionEngine : ComputationEngine
        {
            LogisticRegressionModel model;
            public NominalLogisticRegressionEngine(LogisticRegressionModel model)
            {
                this.model = model;
            }

            DenseMatrix<double> probabilities;
            DenseMatrix<double> probabilityResiduals;
            DenseMatrix<double> targetFunctionValues;
            DenseMatrix<double> targetFunctionGradients;
            DenseMatrix<double> parameterToValueMapping;
            DenseMatrix<double> separatedparameterToValueMapping;
            int numberOfFeatures;
            int numberOfObservations;
            int numberOfLevels;

            Vector<double> Evaluate(Vector<double> ps, Vector<double> o)
            {
                var output = o ?? Vector.Create<double>(numberOfFeatures * numberOfLevels);
                var levelIndexes = Dependent.LevelIndexes;

                var input = ps.AsDenseVector();

                // Get a parameter array:
                if (parameterToValueMapping == null || 
                    input.Storage.Values != parameterToValueMapping.Storage.Values)
                {
                    parameterToValueMapping = Matrix.Create(numberOfFeatures, numberOfLevels, input.Storage.Values,
                        MatrixElementOrder.ColumnMajor, true, ArrayMutability.MutableValues);
                }

                var out2 = output.AsDenseVector();
                if (targetFunctionGradients == null ||
                    out2.Storage.Values != targetFunctionGradients.Storage.Values)
                {
                    targetFunctionGradients = Matrix.Create(numberOfFeatures, numberOfLevels, out2.Storage.Values,
                        MatrixElementOrder.ColumnMajor, true, ArrayMutability.MutableValues);
                }

                LinearAlgebraOperations.MultiplyAndAddInPlace<double>(
                    TransposeOperation.None,
                    TransposeOperation.None,
                    numberOfObservations,
                    numberOfLevels,
                    numberOfFeatures,
                    1.0,
                    Feature.AsDenseMatrix().Storage,
                    parameterToValueMapping.Storage,
                    0.0,
                    separatedparameterToValueMapping.Storage);

                // we have the relationship: A = B * C,
                // where A is a matrix of odds and
                //       C is a feature array.

                var r_5 = separatedparameterToValueMapping.MapInPlace(Math.Exp);
                // Get the probabilities themselves. These are odds of a single alternative
                // that are divided by the sum of the odds of all alternatives.
                var r_6 = separatedparameterToValueMapping.UnscaleRowsInPlace(1.0 + separatedparameterToValueMapping.GetRowSums());

                // Compute the residuals
                separatedparameterToValueMapping.CopyTo(targetFunctionValues);

                for (int lévelCnter = 0; lévelCnter < levelIndexes.Length; ++lévelCnter)
                {
                    int level = levelIndexes.GetValue(lévelCnter);
                    if (level < numberOfLevels)
                        targetFunctionValues[lévelCnter, level]--;
                }
                if (Weight != null)
                {
                    var dim = Weight.Length;
                    for (int row = 0; row < Weight.Length; ++row)
                    {
                        LinearAlgebraOperations.MultiplyInPlace(numberOfLevels, Weight[row], targetFunctionValues.Storage.Row(row));
                    }
                }

                LinearAlgebraOperations.MultiplyAndAddInPlace<double>(
                    TransposeOperation.Transpose,
                    TransposeOperation.None,
                    numberOfFeatures,
                    numberOfLevels,
                    numberOfObservations,
                    1.0, // alpha
                    this.Feature.AsDenseMatrix().Storage,
                    targetFunctionValues.Storage,
                    0.0, // beta
                    targetFunctionGradients.Storage);

                return output;
            }
            
            Matrix<double> Jacobian(Vector<double> input, Matrix<double> output)
            {
                // Assure correct dimension
                var maxLLF = output as SymmetricMatrix<double>;
                if (maxLLF == null)
                {
                    maxLLF = Matrix.CreateSymmetric<double>(numberOfFeatures * numberOfLevels);
                }
                else
                {
                    maxLLF.SetToZero();
                }

                int rowCnter = 0;
                var tempArray = Matrix.Create<double>(numberOfFeatures, numberOfFeatures);
                double[] maxLLF_values = maxLLF.Storage.Values;
                foreach (var row in Feature.Rows)
                {
                    var dif = row;
                    tempArray.SetToZero();
                    tempArray.AddOuterProductInPlace(dif);
                    for (int lev1 = 0; lev1 < numberOfLevels; ++lev1)
                    {
                        for (int lev2 = 0; lev2 <= lev1; ++lev2)
                        {
                            if (lev1 == lev2)
                            {
                                double factor = this.separatedparameterToValueMapping[rowCnter, lev1] * (1.0 - this.separatedparameterToValueMapping[rowCnter, lev1]);
                                if (Weight != null)
                                    factor *= Weight[rowCnter];
                                for (int predIndex = 0; predIndex < numberOfFeatures; ++predIndex)
                                {
                                    LinearAlgebraOperations.MultiplyAndAddInPlace(predIndex + 1, factor,
                                        tempArray.Storage.Column(predIndex),
                                        maxLLF.Storage.ColumnFrom(lev1 * numberOfFeatures, lev1 * numberOfFeatures + predIndex));
                                }
                            }
                            else // if (lev1 != lev2)
                            {
                                var factor = -this.separatedparameterToValueMapping[rowCnter, lev1] *
                                    this.separatedparameterToValueMapping[rowCnter, lev2];
                                if (Weight != null)
                                    factor *= Weight[rowCnter];

                                for (int colCnter = 0; colCnter < numberOfFeatures; ++colCnter)
                                {
                                    LinearAlgebraOperations.MultiplyAndAddInPlace(numberOfFeatures,
                                        factor, tempArray.Storage.Column(colCnter),
                                        maxLLF.Storage.ColumnFrom(lev2 * numberOfFeatures, lev1 * numberOfFeatures + colCnter));
                                }
                            }
                        } /* inner for over lev2 */
                    } // outer for over lev1
                    ++rowCnter;
                }

                return maxLLF;
            }
            
            /// <summary>
            /// Performs the actual computation for the nominal regression model.
            /// </summary>
            public override void Compute(ModelInput input)
            {
                PrepareData(input);

                model.CategoryIndex = Dependent.CategoryIndex;

                numberOfLevels = Dependent.CategoryIndex.Length - 1;
                numberOfFeatures = Feature.ColumnCount;
                numberOfObservations = Feature.RowCount;

                probabilities = Matrix.Create<double>(numberOfObservations, numberOfLevels + 1);
                probabilities.ApplyDependentIndexMask(Dependent.RowIndex, model.CategoryIndex);
                separatedparameterToValueMapping = (DenseMatrix<double>)probabilities.GetColumns(0, numberOfLevels - 1);

                probabilityResiduals = Matrix.Create<double>(numberOfObservations, numberOfLevels + 1);
                probabilityResiduals.ApplyDependentIndexMask(Dependent.RowIndex, model.CategoryIndex);
                targetFunctionValues = (DenseMatrix<double>)probabilityResiduals.GetColumns(0, numberOfLevels - 1);

                int degreesOfFreedom = numberOfObservations - numberOfFeatures * numberOfLevels;

                // Assign initial values.
                var initialGuess = Vector.CreateConstant<double>(numberOfFeatures * numberOfLevels, 1.0 / numberOfFeatures).ToDenseVector();
                double sum = 0.0;
                for (int independentVarColCnter = 1; independentVarColCnter < numberOfFeatures; ++independentVarColCnter)
                {
                    double vk = initialGuess[independentVarColCnter] / Math.Max(1.0, Math.Abs(Stats.Mean(Feature.Columns[independentVarColCnter])));
                    sum += vk;
                    for (int n = 0; n < numberOfLevels; ++n)
                        initialGuess[independentVarColCnter + numberOfFeatures * n] = vk;
                }
                for (int n = 0; n < numberOfLevels; ++n)
                    initialGuess[numberOfFeatures * n] = -sum;

                var systemSolver = new DoglegSystemSolver();
                systemSolver.TargetFunction = Evaluate;
                systemSolver.JacobianFunction = Jacobian;
                systemSolver.InitialGuess = initialGuess;
                var resultVector = systemSolver.Solve();
                var maxParmAr = systemSolver.CurrentPoint;
                model.convergenceStatus = systemSolver.Status;
                var maxLLF = Jacobian(maxParmAr, null);

                var inverseNegativeHessian = (SymmetricMatrix<double>)maxLLF.GetInverse();

                // RESULTS - regression output

                // For the final result, we'll take the actual names and
                // build new terms if there are any nominal levels.
                var termList = input.Features.Schema.ListUsedTerms();
                var namesIndex = termList.GetIndex(false);
                var levelIndex = Dependent.CategoryIndex;
                var expandedNames = new Array2D<string>(numberOfFeatures, numberOfLevels);
                for (int p = 0; p < numberOfFeatures; p++)
                {
                    for (int l = 0; l < numberOfLevels; l++)
                    {
                        expandedNames[p, l] = namesIndex[p] + "(" + levelIndex[l] + ")";
                    }
                }

                var termIndex = Index.Create<string>(expandedNames.Values);

                model.Parameters = CreateParameterVector(termIndex, maxParmAr,
                        inverseNegativeHessian, degreesOfFreedom, true);
                model.ModelSchema = termList;

                // Probabilities of the last level
                var lastLevelProbabilities = Vector.SubtractInto(
                    1.0,
                    separatedparameterToValueMapping.GetRowSums(),
                    probabilities.GetColumn(numberOfLevels));

                model.PredictedProbabilities = probabilities;

                // Probability residuals
                var lastLevelResiduals = probabilities.GetColumn(numberOfLevels).CopyTo(
                    probabilityResiduals.GetColumn(numberOfLevels));
                var levelIndexes = Dependent.LevelIndexes;
                for (int i = 0; i < levelIndexes.Length; ++i)
                    if (levelIndexes[i] == numberOfLevels)
                        probabilityResiduals[i, numberOfLevels]--;

                model.ProbabilityResiduals = probabilityResiduals;

                var predictedLevel = probabilities.ReduceRows<int>(Vector.MaxIndex<double>);
                model.Predictions = Dependent.CategoryIndex.MakeVector(predictedLevel);

                model.LogLikelihood = ComputeLogLikelihood();
                model.baseLogLikelihood = BaseLogLikelihood();
            }

            /// <summary>
            /// Computes the log-likelihood of the model.
            /// </summary>
            double ComputeLogLikelihood()
            {
                var levelIndexes = Dependent.LevelIndexes;

                int rowCnter = 0;
                double result = 0.0;
                if (Weight != null)
                {
                    foreach (var z in Feature.Rows)
                    {
                        int barLevelCntr = 0;
                        double denom = 1.0;

                        foreach (var y in parameterToValueMapping.Columns)
                        {
                            var wtdSum = y.DotProduct(z);
                            if (levelIndexes[rowCnter] == barLevelCntr)
                                result += Weight[rowCnter] * wtdSum;

                            denom += Math.Exp(wtdSum);

                            barLevelCntr++;
                        }
                        result -= Weight[rowCnter] * Math.Log(denom);

                        rowCnter++;
                    }
                }
                else
                {
                    foreach (var z in Feature.Rows)
                    {
                        int barLevelCntr = 0;
                        double denom = 1.0;

                        foreach (var y in parameterToValueMapping.Columns)
                        {
                            var wtdSum = y.DotProduct(z);
                            if (levelIndexes[rowCnter] == barLevelCntr)
                                result += wtdSum;

                            denom += Math.Exp(wtdSum);

                            barLevelCntr++;
                        }
                        result -= Math.Log(denom);

                        rowCnter++;
                    }
                }
                return result;
            }

            /// <summary>
            /// Computes the base log likelihood.
            /// </summary>
            double BaseLogLikelihood()
            {
                var levelIndexes = Dependent.LevelIndexes;

                var observations = Matrix.Create<double>(numberOfLevels, numberOfLevels);
                double[] obsArr = new double[numberOfLevels];
                DenseVector<double> likelihood;

                for (int idx = 0; idx < numberOfLevels; ++idx)
                {
                    for (int idx2 = 0; idx2 < numberOfObservations; ++idx2)
                    {
                        if (levelIndexes.GetValue(idx2) == idx)
                            obsArr[idx]++;
                    }
                    var row = observations.GetRow(idx).SetValue(-obsArr[idx]);
                    observations[idx, idx] += numberOfObservations;
                }

                likelihood = Extreme.Mathematics.ArrayMath.ToVector(obsArr, ArrayMutability.MutableStructure);
                var p = observations.Solve(likelihood);

                // Compute log likelihood.
                return likelihood.DotProduct(Vector.Log(p)) - 
                    numberOfObservations * Math.Log(1.0 + p.Sum());
            }
        }    
    }
}
