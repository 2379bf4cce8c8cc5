/*
 * Carries an expanded equation with the user's raw estimate cells and, optionally, raw minimum and
 * maximum constraint cells, one entry per coefficient as produced by the estimates parsers.
 */
using System;
using System.Collections.Generic;

namespace NormeRex.ExcelAddins.MyCurveFits.Core.Parameters
{
    internal class RawEstimates
    {
        public RawEstimates(
            ExpandedEquation expandedEquation,
            IReadOnlyList<object> estimates,
            IReadOnlyList<object> minConstraints = null,
            IReadOnlyList<object> maxConstraints = null)
        {
            ExpandedEquation = expandedEquation ?? throw new ArgumentNullException(nameof(expandedEquation));
            Estimates = estimates ?? throw new ArgumentNullException(nameof(estimates));
            // The constraint lists stay null when only plain estimates were given.
            MinConstraints = minConstraints;
            MaxConstraints = maxConstraints;
        }

        public ExpandedEquation ExpandedEquation { get; }

        public IReadOnlyList<object> Estimates { get; }

        public IReadOnlyList<object> MinConstraints { get; }

        public IReadOnlyList<object> MaxConstraints { get; }
    }
}
