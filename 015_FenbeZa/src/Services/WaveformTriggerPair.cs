/*
 * Mutable holder that pairs a localized waveform label with a localized trigger label.
 */
namespace FenbeZa.Services;

public class WaveformTriggerPair
{
    public WaveformTriggerPair(string waveformType, string triggerType)
    {
        WaveformType = waveformType;
        TriggerType = triggerType;
    }
    
    public string WaveformType { get; set; }

    public string TriggerType { get; set; }

}
