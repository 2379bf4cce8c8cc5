/*
 * Error template sheet contract: lookup by code or by message, and adding templates.
 */
namespace NormeRex.ExcelAddins.MyCurveFits
{
    public interface IErrorTemplatesMcfWorksheet : IMcfWorksheet
    {
        string FindByCode(int code);
        string FindByMessage(string error);
        void AddTemplate(string template);
    }
}
