/*
 * Parses an array of configuration text lines into one TalvedexConfiguration by running seven
 * section parsers over the same array and passing their results to its constructor. The basic
 * section is read by position from the first line. Every other section is found by searching all
 * lines for a marker substring, then cut out with fixed character offsets or split on commas,
 * colons and parentheses. Absent sections yield null or an empty configuration, and the parsers
 * share no state.
 */
using ZalvaNex.Device;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenbeZa.Services
{

    /// <summary>
    /// Turns the driver's configuration lines into one TalvedexConfiguration. Each section is found
    /// by a substring of its line, so if two lines contain the same key, Single or SingleOrDefault
    /// throws.
    /// </summary>
    class ConfigurationTranslatorService : IConfigurationTranslatorService
    {
        /// <summary>
        /// Every translator receives the whole array, so an exception from any of them, such as
        /// from an empty array or a duplicated marker, stops construction.
        /// </summary>
        public TalvedexConfiguration TranslateConfiguration(string[] configuration)
        {
            return new TalvedexConfiguration(TranslateBasicConfiguration(configuration),
                TranslateOtherConfiguration(configuration), TranslateStepConfiguration(configuration),
                TranslateResonanceFrequencyConfiguration(configuration),
                TranslateEepromConfiguration(configuration), TranslateAnalogConfiguration(configuration),
                TranslateWaveformConfiguration(configuration));
        }


        private TalvedexBasicConfiguration TranslateBasicConfiguration(string[] configuration)
        {
            // Basic fields come only from the first line, so an empty array throws here; each
            // comma-separated field starts with a two-letter tag that Substring(2) removes.
            string[] basicConfiguration = configuration[0].Split(',');
            // This field is trimmed before Substring(2), so a CH field with leading whitespace,
            // as in " CH1", yields "1".
            int channel = Convert.ToInt32(basicConfiguration.Single(conf => conf.Contains("CH")).Trim().Substring(2));
            // The integer is cast to the enum without a range check, so a number with no named
            // member still produces a value.
            ETalvedexDriverMode mode =
                (ETalvedexDriverMode) Convert.ToInt32(basicConfiguration.Single(conf => conf.Contains("MD"))
                    .Trim().Substring(2));

            // Convert.ToSingle parses with the current culture, so the decimal separator it
            // expects depends on the thread's culture.
            float activeFocalPower = Convert.ToSingle(basicConfiguration.Single(
                conf => conf.Contains("AF")).Trim().Substring(2));

            float idleFocalPower = Convert.ToSingle(basicConfiguration.Single(conf => conf.Contains("IF"))
                .Trim().Substring(2));

            string ip = basicConfiguration.Single(conf => conf.Contains("IP")).Trim().Substring(2);

            // The flag is true only for a value of 0: FL0 gives true, and FL1 gives false.
            bool triggerSenseFlag = Convert.ToInt32(basicConfiguration.Single(conf => conf.Contains("FL"))
                .Trim().Substring(2)) == 0;

            return new TalvedexBasicConfiguration(channel, mode, activeFocalPower, idleFocalPower, ip,
                triggerSenseFlag);
        }

        private WaveformConfiguration TranslateWaveformConfiguration(string[] configuration)
        {
            var waveformConfigurationOriginal = configuration.SingleOrDefault(conf => conf.Contains("Waveform"));
            if (waveformConfigurationOriginal == null)
            {
                return null;
            }

            // Drops the first nine characters, and this shortened text, not the full line, is what
            // gets stored.
            var waveformConfiguration = waveformConfigurationOriginal.Substring(9);
            // Adding 7 skips "period" and one separator, so " period 0.5s steps 100" yields "0.5s
            // steps 100", which the next line cuts at the first "s" to leave "0.5".
            string period =
                waveformConfiguration.Substring(waveformConfiguration.IndexOf("period", StringComparison.Ordinal) + 7);
            period = period.Substring(0, period.IndexOf("s", StringComparison.Ordinal));
            // Adding 6 skips "steps" and one separator, and the rest of the line is parsed, so
            // steps must come last; the example gives 100.
            string steps =
                waveformConfiguration.Substring(waveformConfiguration.IndexOf("steps", StringComparison.Ordinal) + 6);
            return new
                WaveformConfiguration(waveformConfiguration, Convert.ToSingle(period), Convert.ToInt32(steps));
        }

        private AnalogProfileConfiguration TranslateAnalogConfiguration(string[] configuration)
        {
            // Contains is case-sensitive, and leaving out the first letter lets both "Analog
            // profile" and "analog profile" match.
            string analogProfileConfigurationOriginal = configuration.SingleOrDefault(conf => conf.Contains("nalog profile"));
            if (analogProfileConfigurationOriginal == null || analogProfileConfigurationOriginal.Equals("No analog profile"))
            {
                return new AnalogProfileConfiguration(null, null);
            }

            string analogProfileConfiguration = analogProfileConfigurationOriginal.Split(':')[1].Trim();
            // Splitting on ')' and then trimming spaces, '(', ',' and 'S' turns "(1.5,2.0), (3,4)"
            // into "1.5,2.0", "3,4" and a final empty chunk.
            string[] tuples = analogProfileConfiguration.Split(')');
            List<AnalogPoint> analogPoints = new List<AnalogPoint>();
            foreach (string tuple in tuples)
            {
                var addPoint = tuple.Trim(' ', '(', ',', 'S').Split(',');
                float focalPower;
                float voltage;
                // The && short-circuits, so the empty chunk fails the first TryParse and
                // addPoint[1] is never read; pairs that fail to parse are skipped.
                if (float.TryParse(addPoint[0], out focalPower) && float.TryParse(addPoint[1], out voltage))
                {
                    analogPoints.Add(new AnalogPoint(focalPower, voltage));
                }
            }

            return new AnalogProfileConfiguration(analogProfileConfiguration, analogPoints);
        }


        private string TranslateEepromConfiguration(string[] configuration)
        {
            // Drops the first 16 characters; a missing line gives null through the
            // null-conditional.
            return configuration.SingleOrDefault(conf => conf.Contains("EEPROM"))?.Substring(16);
        }

        private string TranslateResonanceFrequencyConfiguration(string[] configuration)
        {
            return configuration.SingleOrDefault(conf => conf.Contains("resonant frequency"))?.Substring(24)
                .Trim('.');
        }

        private TalvedexOtherConfiguration TranslateOtherConfiguration(string[] configuration)
        {
            // Without a line containing both words the result is null, unlike the analog and step
            // sections, which return an empty configuration.
            var otherConfiguration = configuration.SingleOrDefault(conf => conf.Contains("Cable") && conf.Contains("Option"))
                ?.Split(',');
            if (otherConfiguration != null)
            {
                // Substring(13) skips the 12-character label "Cable length" or "Option flags" plus
                // one separator.
                var cableLength = otherConfiguration.Single(conf => conf.Contains("Cable length")).Trim()
                    .Substring(13).Trim('.');
                var optionFlags = otherConfiguration.Single(conf => conf.Contains("Option flags")).Trim()
                    .Substring(13).Trim('.');
                return new TalvedexOtherConfiguration(cableLength, optionFlags);
            }

            return null;
        }


        private StepSequenceConfiguration TranslateStepConfiguration(string[] configuration)
        {
            var stepSequenceConfigOriginal = configuration.SingleOrDefault(conf => conf.Contains("tep sequence"));
            if (stepSequenceConfigOriginal != null)
            {
                if (stepSequenceConfigOriginal.Equals("No step sequence"))
                {
                    return new StepSequenceConfiguration(null, null);
                }

                string stepSequenceConfig = stepSequenceConfigOriginal.Split(':')[1].Trim();
                string[] tuples = stepSequenceConfig.Split(')');
                List<StepPoint> stepPoints = new List<StepPoint>();
                foreach (string tuple in tuples)
                {
                    var addPoint = tuple.Trim(' ', '(', ',', 'S').Split(',');
                    float focalPower;
                    int time;
                    // Time must parse as an integer, or the pair is dropped; StepPoint takes time
                    // first, the reverse of the text's order.
                    if (float.TryParse(addPoint[0], out focalPower) && int.TryParse(addPoint[1], out time))
                    {
                        stepPoints.Add(new StepPoint(time, focalPower));
                    }
                }

                return new StepSequenceConfiguration(stepSequenceConfig, stepPoints);
            }

            // A missing line and "No step sequence" produce the same empty configuration.
            return new StepSequenceConfiguration(null, null);
        }
    }
}
