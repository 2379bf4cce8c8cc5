/*
 * Declares turning an array of configuration strings into a TalvedexConfiguration.
 */
namespace FenbeZa.Services
{
    public interface IConfigurationTranslatorService
    {
        TalvedexConfiguration TranslateConfiguration(string[] configuration);
    }
}
