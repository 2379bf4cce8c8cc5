/*
 * Plain holders for a translated driver configuration. TalvedexConfiguration groups one object per
 * section, and the smaller classes carry each section's parsed values. Every class only stores
 * what its constructor receives and exposes it through public setters, with no checks, so null and
 * out-of-range values pass straight through.
 */
using System.Collections.Generic;

namespace FenbeZa.Services
{
    public class TalvedexConfiguration
    {
        public TalvedexConfiguration(TalvedexBasicConfiguration basicConfiguration,
            TalvedexOtherConfiguration otherConfiguration, StepSequenceConfiguration stepConfiguration,
            string resonanceFrequency, string eepromConfiguration, AnalogProfileConfiguration analogConfiguration, 
            WaveformConfiguration waveformConfiguration)
        {
            BasicConfiguration = basicConfiguration;
            OtherConfiguration = otherConfiguration;
            StepConfiguration = stepConfiguration;
            ResonanceFrequency = resonanceFrequency;
            EepromConfiguration = eepromConfiguration;
            AnalogProfileConfiguration = analogConfiguration;
            WaveformConfiguration = waveformConfiguration;
        }

        public TalvedexBasicConfiguration BasicConfiguration { get; set; }

        /// <summary>
        /// The other, waveform, resonance frequency and EEPROM entries are null when
        /// ConfigurationTranslatorService finds no matching line; the step and analog sections are
        /// then objects with null contents instead.
        /// </summary>
        public TalvedexOtherConfiguration OtherConfiguration { get; set; }

        public StepSequenceConfiguration StepConfiguration { get; set; }

        public string ResonanceFrequency { get; set; }

        public string EepromConfiguration { get; set; }

        public WaveformConfiguration WaveformConfiguration { get; set; }

        public AnalogProfileConfiguration AnalogProfileConfiguration { get; set; }
    }

    public class TalvedexBasicConfiguration
    {
        public TalvedexBasicConfiguration(int channel, ZalvaNex.Device.ETalvedexDriverMode driverMode,
            float activeFocalPower, float idleFocalPower, string ip, bool triggerSenseFlag)
        {
            Channel = channel;
            DriverMode = driverMode;
            ActiveFocalPower = activeFocalPower;
            IdleFocalPower = idleFocalPower;
            Ip = ip;
            TriggerSenseFlag = triggerSenseFlag;
        }

        public int Channel { get; set; }

        /// <summary>
        /// Can hold an integer with no named enum member, since the translator casts the parsed
        /// number directly.
        /// </summary>
        public ZalvaNex.Device.ETalvedexDriverMode DriverMode { get; set; }

        public float ActiveFocalPower { get; set; }

        public float IdleFocalPower { get; set; }

        public string Ip { get; set; }

        /// <summary>
        /// The translator sets this true only when the FL value is 0.
        /// </summary>
        public bool TriggerSenseFlag { get; set; }
    }

    public class TalvedexOtherConfiguration
    {
        public TalvedexOtherConfiguration(string cableLength, string optionFlag)
        {
            CableLength = cableLength;
            OptionFlag = optionFlag;
        }

        /// <summary>
        /// Both values are kept as text with surrounding dots removed, not parsed as numbers.
        /// </summary>
        public string CableLength { get; set; }

        public string OptionFlag { get; set; }
    }

    public class WaveformConfiguration
    {
        public WaveformConfiguration(string waveformConfigurationText, float period, int staircaseSteps)
        {
            WaveformConfigurationText = waveformConfigurationText;
            Period = period;
            StaircaseSteps = staircaseSteps;
        }

        /// <summary>
        /// Holds the line after its key prefix, not the whole line.
        /// </summary>
        public string WaveformConfigurationText { get; set; }

        public float Period { get; set; }

        /// <summary>
        /// Filled from the number after steps in the waveform line.
        /// </summary>
        public int StaircaseSteps { get; set; }
    }

    public class StepSequenceConfiguration
    {
        /// <summary>
        /// Null text and a null list mean there is no step sequence; non-null text can still come
        /// with an empty list when no pair parsed.
        /// </summary>
        public StepSequenceConfiguration(string configuration, List<StepPoint> stepPoints)
        {
            Configuration = configuration;
            StepPoints = stepPoints;
        }

        public string Configuration { get; set; }

        /// <summary>
        /// Points keep the order of the pairs in the line.
        /// </summary>
        public List<StepPoint> StepPoints { get; set; }
    }

    public class AnalogProfileConfiguration
    {
        public AnalogProfileConfiguration(string configuration, List<AnalogPoint> analogPoint)
        {
            Configuration = configuration;
            AnalogPoints = analogPoint;
        }

        public string Configuration { get; set; }

        public List<AnalogPoint> AnalogPoints { get; set; }
    }


    public class StepPoint
    {
        /// <summary>
        /// Takes time first, while the text pairs list focal power first.
        /// </summary>
        public StepPoint(int time, float focalPower)
        {
            Time = time;
            FocalPower = focalPower;
        }

        public int Time { get; set; }

        public float FocalPower { get; set; }
    }

    public class AnalogPoint
    {
        /// <summary>
        /// Takes voltage first, then focal power.
        /// </summary>
        public AnalogPoint(float voltage, float focalPower)
        {
            Voltage = voltage;
            FocalPower = focalPower;
        }

        public float Voltage { get; set; }

        public float FocalPower { get; set; }
    }
}
