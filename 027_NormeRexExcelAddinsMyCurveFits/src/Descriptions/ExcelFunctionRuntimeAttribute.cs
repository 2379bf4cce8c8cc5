/*
 * Excel function attribute filled from FunctionDescriptionsProvider by function id; unknown ids
 * keep the base defaults.
 */
using ExcelDna.Integration;
using NormeRex.ExcelAddins.MyCurveFits.Help;

namespace NormeRex.ExcelAddins.MyCurveFits.Descriptions;

public class ExcelFunctionRuntimeAttribute : ExcelFunctionAttribute
{
    public ExcelFunctionRuntimeAttribute(string functionId)
    {
        var descriptions = FunctionDescriptionsProvider.GetFunction(functionId);
        if (descriptions is null)
        {
            return;
        }

        Name = descriptions.Name;
        Description = descriptions.Description;
        Category = descriptions.Category;
        // The topic is the help file path, "!" and the id, or "0" when the id is null or empty.
        HelpTopic = HelpProvider.Instance.NormalizeHelpId(descriptions.HelpId);
    }
}
