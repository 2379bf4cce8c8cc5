/*
 * Declares translation of a string array into a TalvedexConfiguration.
 */
namespace FenbeZa.Services
{
    public interface IConfigurationTranslatorService
    {
        TalvedexConfiguration TranslateConfiguration(string[] configuration);
    }
}
