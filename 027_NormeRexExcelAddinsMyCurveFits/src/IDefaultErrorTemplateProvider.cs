/*
 * Template provider that also checks whether a template is a code's default.
 */
namespace NormeRex.ExcelAddins.MyCurveFits
{
    public interface IDefaultErrorTemplateProvider : IErrorTemplateProvider
    {
        bool IsDefaultErrorTemplate(int code, string template);
    }
}
