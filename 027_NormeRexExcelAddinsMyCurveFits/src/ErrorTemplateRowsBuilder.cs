/*
 * Produces one template row for each default error code whose default provider returns a non-empty
 * message. Each row holds that default text and its code, with an empty custom template.
 */
using System;
using System.Collections.Generic;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    internal class ErrorTemplateRowsBuilder
    {
        private readonly IDefaultErrorTemplateProvider _defaultErrorTemplateProvider;

        public ErrorTemplateRowsBuilder(IDefaultErrorTemplateProvider defaultErrorTemplateProvider)
        {
            _defaultErrorTemplateProvider = defaultErrorTemplateProvider ?? throw new ArgumentNullException(nameof(defaultErrorTemplateProvider));
        }

        /// <summary>
        /// The rows are yielded lazily, so the codes and the provider are read again on every
        /// enumeration; callers that need stable row numbers should materialise the result once.
        /// </summary>
        public IEnumerable<ErrorTemplateRow> Build()
        {
            foreach (int errorCode in KnownErrorCodes.EnumerateDefaultCodes())
            {
                string defaultMessage = _defaultErrorTemplateProvider
                    .Get(new ErrorDefinition(errorCode, Array.Empty<string>()))
                    ?.Template;

                // Codes with no message are skipped rather than given blank rows, so rows numbered
                // in order have no gaps.
                if (string.IsNullOrEmpty(defaultMessage))
                {
                    continue;
                }

                yield return new ErrorTemplateRow
                {
                    DefaultTemplate = defaultMessage,
                    CustomTemplate = string.Empty,
                    PredefinedTemplateCode = errorCode
                };
            }
        }
    }
}
