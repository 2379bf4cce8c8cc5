namespace Extreme.Statistics
{
    /// <summary>
    /// Identifies a row in an ANOVA table.
    /// </summary>
    public enum AnovaRowType
    {
        /// <summary>
        /// Model, Error and Total keep their positional values 0, 1 and 2.
        /// </summary>
        Model,
        Error,
        Total
    }

    /// <summary>
    /// Specifies the kind of logistic regression model.
    /// </summary>
    public enum LogisticRegressionMethod
    {
        /// <summary>
        /// Automatic is the default value.
        /// </summary>
        Automatic,
        Binary,
        Nominal
    }

    /// <summary>
    /// Specifies the algorithm used to compute the nearest correlation matrix.
    /// </summary>
    public enum NearestCorrelationMatrixAlgorithm
    {
        /// <summary>
        /// ScaledProjection is the default value.
        /// </summary>
        ScaledProjection,
        AlternatingProjections,
        /// <summary>
        /// The name Stats uses for the scaled projection.
        /// </summary>
        Exact = ScaledProjection
    }

    /// <summary>
    /// Specifies how the scale parameter of a model is estimated.
    /// </summary>
    public enum ScaleFittingMethod
    {
        /// <summary>
        /// Constant is the default value.
        /// </summary>
        Constant,
        MaximumLikelihood,
        PearsonChiSquare,
        Deviance
    }

    /// <summary>
    /// Specifies the form of a simple regression model.
    /// </summary>
    public enum SimpleRegressionKind
    {
        /// <summary>
        /// Linear is the default value, and the members keep their positional values.
        /// </summary>
        Linear,
        Logarithmic,
        Inverse,
        Exponential,
        Power
    }

    /// <summary>
    /// Specifies the criterion used to add or remove variables in a stepwise regression.
    /// </summary>
    public enum StepwiseCriterion
    {
        /// <summary>
        /// Statistic is the default value.
        /// </summary>
        Statistic,
        PValue
    }

    /// <summary>
    /// Specifies the variable selection method of a regression.
    /// </summary>
    public enum StepwiseRegressionMethod
    {
        /// <summary>
        /// AllVariables is the default value.
        /// </summary>
        AllVariables,
        ForwardStepwise,
        ForwardSelection,
        BackwardStepwise,
        BackwardElimination
    }

    /// <summary>
    /// Specifies the type of sums of squares.
    /// </summary>
    public enum SumsOfSquaresType
    {
        /// <summary>
        /// Members are numbered from zero, so TypeI has the value 0 and not 1.
        /// </summary>
        TypeI,
        TypeII,
        TypeIII
    }

    /// <summary>
    /// Specifies the test used for homogeneity of variances.
    /// </summary>
    public enum TestOfHomogeneityOfVariances
    {
        /// <summary>
        /// Levene is the default value.
        /// </summary>
        Levene,
        Bartlett
    }

    /// <summary>
    /// Specifies the test used for normality.
    /// </summary>
    public enum TestOfNormality
    {
        /// <summary>
        /// AndersonDarling is the default value.
        /// </summary>
        AndersonDarling,
        ChiSquared,
        ShapiroWilk
    }
}
