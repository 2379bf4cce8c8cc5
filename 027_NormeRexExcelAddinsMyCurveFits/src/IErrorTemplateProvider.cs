/*
 * Contract that returns the error template for an error definition.
 */
namespace NormeRex.ExcelAddins.MyCurveFits
{
    public interface IErrorTemplateProvider
    {
        ErrorTemplate Get(ErrorDefinitionBase errorDefinition);
    }
}
