/*
 * Turns an error definition into the final error string. It asks the template provider for a
 * template, fills in the definition's format values, and falls back to a code-only text when no
 * template is found. It then appends the marker so the result can later be recognised as one of
 * these errors.
 */
using System;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    internal class ErrorBuilder : IErrorBuilder
    {
        private readonly IErrorTemplateProvider _errorTemplateProvider;

        private readonly IMcfErrorMarker _errorMarker;

        public ErrorBuilder(IErrorTemplateProvider templateProvider, IMcfErrorMarker errorMarker)
        {
            _errorTemplateProvider = templateProvider ?? throw new ArgumentNullException(nameof(templateProvider));
            _errorMarker = errorMarker ?? throw new ArgumentNullException(nameof(errorMarker));
        }

        public string Build(ErrorDefinitionBase error)
        {
            if (error == null)
            {
                throw new ArgumentNullException(nameof(error));
            }

            // Compose the message.
            var errorTemplate = _errorTemplateProvider.Get(error);

            string message;
            // A null template object and an empty template string are treated alike, and both lead
            // to the fallback.
            if (!string.IsNullOrEmpty(errorTemplate?.Template))
            {
                message = FormatSafe(errorTemplate.Template, error.FormatValues ?? Array.Empty<object>());
            }
            else
            {
                // For example, code 305 without a template yields "!?MCF305" before marking.
                message = $"!?MCF{error.Code}";
            }

            return _errorMarker.AddMark(message);
        }

        private string FormatSafe(string formatString, params object[] args)
        {
            try
            {
                // string.Format throws FormatException when the template refers to more values
                // than were supplied, as with "at least {0} data points" and no values. The catch
                // then returns the unfilled template instead of failing the whole build.
                return string.Format(formatString, args);
            }
            catch
            {
                return formatString;
            }
        }
    }
}
