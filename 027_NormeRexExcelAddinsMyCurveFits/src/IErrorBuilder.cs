/*
 * Contract that renders an error definition into a message string.
 */
namespace NormeRex.ExcelAddins.MyCurveFits
{
    internal interface IErrorBuilder
    {
        string Build(ErrorDefinitionBase error);
    }
}
