/*
 * Excel argument attribute whose Name and Description are looked up at construction from
 * FunctionDescriptionsProvider by function and argument id.
 */
using ExcelDna.Integration;

namespace NormeRex.ExcelAddins.MyCurveFits.Descriptions;

public class ExcelArgumentRuntimeAttribute : ExcelArgumentAttribute
{
    public ExcelArgumentRuntimeAttribute(string functionId, string argumentId)
    {
        var descriptions = FunctionDescriptionsProvider.GetArgument(functionId, argumentId);
        if (descriptions is null)
        {
            // Unknown ids leave the base attribute's defaults in place.
            return;
        }
        
        Name = descriptions.Name;
        Description = descriptions.Description;
    }
}
