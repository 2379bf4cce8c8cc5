/*
 * Chains several template providers and returns the template from the first one that has a
 * template, or null when none of them do.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    internal class CompositeErrorTemplateProvider : IErrorTemplateProvider
    {
        private readonly IReadOnlyList<IErrorTemplateProvider> _providers;

        public CompositeErrorTemplateProvider(params IErrorTemplateProvider[] providers)
        {
            _providers = providers ?? throw new ArgumentNullException(nameof(providers));
        }

        /// <summary>
        /// Select is lazy, so providers are asked in constructor order and any after the first
        /// match are never queried.
        /// </summary>
        public ErrorTemplate Get(ErrorDefinitionBase errorDefinition)
        {
            // Only retrieve the first error template found.
            return _providers
                .Select(provider => provider.Get(errorDefinition))
                .FirstOrDefault(errorTemplate => errorTemplate != null);
        }
    }
}
