using System;

namespace Extreme.Statistics.Multivariate
{
    /// <summary>
    /// Specifies how the number of factors is determined.
    /// </summary>
    public enum FactorCountMethod
    {
        /// <summary>
        /// Fixed is the default value.
        /// </summary>
        Fixed,
        Automatic,
        AutomaticRelativeToMean,
        All
    }

    /// <summary>
    /// Specifies the method used to extract factors.
    /// </summary>
    public enum FactorExtractionMethod
    {
        /// <summary>
        /// PrincipalComponents is the default value.
        /// </summary>
        PrincipalComponents,
        IterativePrincipalAxis,
        UnweightedLeastSquares,
        GeneralizedLeastSquares,
        MaximumLikelihood,
        AlphaFactoring,
        ImageFactoring
    }

    /// <summary>
    /// Specifies the matrix on which a factor analysis is based.
    /// </summary>
    public enum FactorMethod
    {
        /// <summary>
        /// Correlation is the default value.
        /// </summary>
        Correlation,
        Covariance
    }

    /// <summary>
    /// Specifies the rotation applied to factors.
    /// </summary>
    public enum FactorRotationMethod
    {
        /// <summary>
        /// None is zero, so an unset value means no rotation.
        /// </summary>
        None,
        Varimax,
        Equamax,
        Quartimax,
        Parsimax,
        Promax
    }

    /// <summary>
    /// Specifies how factor scores are computed.
    /// </summary>
    public enum FactorScoreMethod
    {
        /// <summary>
        /// None is zero, so by default no scores are computed.
        /// </summary>
        None,
        Regression,
        Bartlett,
        AndersonRubin
    }

    /// <summary>
    /// Specifies how the initial clusters of a k-means analysis are chosen.
    /// </summary>
    public enum KMeansInitializationMethod
    {
        /// <summary>
        /// KMeansPlusPlus is zero and therefore the default.
        /// </summary>
        KMeansPlusPlus = 0,
        RandomCenters = 1,
        /// <summary>
        /// Forgy shares the value 1 with RandomCenters. The two cannot be told apart at run time,
        /// and converting the value to a string yields only one of the two names.
        /// </summary>
        Forgy = 1,
        RandomAssignments = 2
    }

    /// <summary>
    /// Specifies how distances between clusters are computed.
    /// </summary>
    public enum LinkageMethod
    {
        /// <summary>
        /// Single is the default value.
        /// </summary>
        Single,
        Complete,
        Average,
        Ward,
        Median,
        McQuitty,
        Centroid
    }

    /// <summary>
    /// Specifies the algorithm used for partial least squares.
    /// </summary>
    public enum PartialLeastSquaresMethod
    {
        /// <summary>
        /// Nipals is the default value.
        /// </summary>
        Nipals,
        Simpls
    }

    /// <summary>
    /// Specifies how variables are scaled.
    /// </summary>
    public enum ScalingMethod
    {
        /// <summary>
        /// None is zero, so an unset value means no scaling.
        /// </summary>
        None,
        UnitVariance,
        VectorNorm,
        Pareto,
        Range,
        Level
    }
}
