namespace GeneralXprActuatorsModule.Services
{
    /// <summary>
    /// Signal generator of the XPR input-system widget. The XPR-Driver registrar registers it; its members are used
    /// only by the input-system widget bases, which are not in this repository.
    /// </summary>
    public interface ISignalGeneratorService
    {
    }

    public class SignalGeneratorService : ISignalGeneratorService
    {
    }
}
