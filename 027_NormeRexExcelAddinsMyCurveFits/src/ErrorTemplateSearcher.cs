/*
 * Finds which cached template row a message belongs to. TryFindTemplate first looks for a match on
 * the default text, either equal to the row's default text or accepted by the default provider for
 * the row's code. Only if that fails does it look at rows with a custom template, either by equal
 * text or by a regex built from the custom template. The result is the dictionary key, which is
 * the sheet row number.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace NormeRex.ExcelAddins.MyCurveFits
{
    internal class ErrorTemplateSearcher
    {
        private readonly IDefaultErrorTemplateProvider _errorTemplateProvider;

        public ErrorTemplateSearcher(IDefaultErrorTemplateProvider errorTemplateProvider)
        {
            _errorTemplateProvider = errorTemplateProvider ?? throw new ArgumentNullException(nameof(errorTemplateProvider));
        }

        /// <summary>
        /// Returns false with 0 for a null or empty message or a null cache. Default-text matches
        /// always win over custom-template matches because of the short-circuit ||.
        /// </summary>
        public bool TryFindTemplate(string template, IReadOnlyDictionary<int, ErrorTemplateRow> templateRowsCache,
            out int foundTemplateRowUIndex)
        {
            foundTemplateRowUIndex = 0;

            if (string.IsNullOrEmpty(template) || templateRowsCache == null)
            {
                return false;
            }

            return TrySelectByExistingDefaultTemplate(template, templateRowsCache, out foundTemplateRowUIndex)
                   || TrySelectByExistingCustomTemplate(template, templateRowsCache, out foundTemplateRowUIndex);
        }

        private bool TrySelectByExistingDefaultTemplate(string template, IReadOnlyDictionary<int, ErrorTemplateRow> templateRowsCache, out int foundTemplateRow)
        {
            foundTemplateRow = 0;

            // Exact default-text matches are placed before matches on the predefined code; Union
            // removes a row found by both. Within each group the order is the dictionary's
            // enumeration order, and the first element's key is returned.
            KeyValuePair<int, ErrorTemplateRow>[] templateRows =
                templateRowsCache
                    .Where(x => IsCustomDefaultTemplate(x.Value, template))
                    .Union(templateRowsCache
                        .Where(x => IsPredefinedDefaultTemplate(x.Value, template)))
                    .ToArray();

            if (!templateRows.Any())
            {
                return false;
            }

            foundTemplateRow = templateRows.FirstOrDefault().Key;

            return true;
        }

        private bool IsCustomDefaultTemplate(ErrorTemplateRow templateRow, string template)
        {
            return template.Equals(templateRow.DefaultTemplate);
        }

        private bool IsPredefinedDefaultTemplate(ErrorTemplateRow templateRow, string template)
        {
            int? presetTemplateCode = templateRow.PredefinedTemplateCode;

            return presetTemplateCode.HasValue &&
                   _errorTemplateProvider.IsDefaultErrorTemplate(presetTemplateCode.Value, template);
        }

        private bool TrySelectByExistingCustomTemplate(string template, IReadOnlyDictionary<int, ErrorTemplateRow> templateRowsCache,
            out int foundTemplateRow)
        {
            foundTemplateRow = 0;

            // Rows with no custom text are dropped first, so an empty custom template never
            // produces a pattern that matches everything.
            KeyValuePair<int, ErrorTemplateRow>[] withCustomTemplatesRows =
                templateRowsCache
                    .Where(x => !string.IsNullOrEmpty(x.Value.CustomTemplate))
                    .ToArray();

            KeyValuePair<int, ErrorTemplateRow>[] templateRows =
                withCustomTemplatesRows
                    .Where(x => IsCustomTemplate(x.Value, template))
                    .Union(withCustomTemplatesRows
                        .Where(x => IsPredefinedCustomTemplate(x.Value, template)))
                    .ToArray();

            if (!templateRows.Any())
            {
                return false;
            }

            foundTemplateRow = templateRows.FirstOrDefault().Key;

            return true;
        }

        private bool IsCustomTemplate(ErrorTemplateRow templateRow, string template)
        {
            return template.Equals(templateRow.CustomTemplate);
        }

        private bool IsPredefinedCustomTemplate(ErrorTemplateRow templateRow, string template)
        {
            // Regex.Escape turns "{0}" into "\{0}" and leaves "}" as is, and the Replace swaps
            // each such escaped placeholder for a group of digits or letters/underscores. For
            // example, "Value {0} too big" becomes ^Value\ ((\d+)|([a-zA-Z_]+))\ too\ big$, which
            // matches "Value 12 too big" but not "Value 1.5 too big".
            string pattern = Regex.Replace("^" + Regex.Escape(templateRow.CustomTemplate) + "$", @"\\\{\d+}", @"((\d+)|([a-zA-Z_]+))");

            return Regex.IsMatch(template, pattern);
        }
    }
}
