/*
 * Translates driver modes into localized display strings and back. One method gives each mode its
 * own label. Another collapses every waveform mode into a single operation-mode label. A third
 * splits a waveform mode into a waveform label and a trigger label held in a WaveformTriggerPair.
 * ConvertTriggerPairToMode reverses that split by comparing the pair's strings with the same
 * Localization values, so a pair converts back only when it was built from those resource strings.
 */
using ZalvaNex.Device;
using FenbeZa.Resources;

namespace FenbeZa.Services;

public class TalvedexDriverModeEnumToStringConverterService : ITalvedexDriverModeEnumToStringConverterService
{
    /// <summary>
    /// Gives each mode its own combined label; for example, OncePerTriggerWfSine maps to
    /// SineWaveOncePerTrigger. Any mode not listed, including Unknown, maps to
    /// Localization.Unknown.
    /// </summary>
    public string ConverModeToString(ETalvedexDriverMode mode)
    {
        switch (mode)
        {
            case ETalvedexDriverMode.Continuous:
                return Localization.ContinuousMode;
            case ETalvedexDriverMode.Switched:
                return Localization.SwitchedMode;
            case ETalvedexDriverMode.Analog:
                return Localization.AnalogMode;
            case ETalvedexDriverMode.OncePerTriggerWfStepPoints:
                return Localization.SingleShotStepPoints;
            case ETalvedexDriverMode.ContinuousWfStepPoints:
                return Localization.StepPointsContinuous;
            case ETalvedexDriverMode.ContinuousWfSawTooth:
                return Localization.SawtoothWaveContinuous;
            case ETalvedexDriverMode.OncePerTriggerWfSawTooth:
                return Localization.SawtoothWaveOncePerTrigger;
            case ETalvedexDriverMode.ContinuouseWfSine:
                return Localization.SineWaveContinuous;
            case ETalvedexDriverMode.OncePerTriggerWfSine:
                return Localization.SineWaveOncePerTrigger;
            case ETalvedexDriverMode.ContinuousWfSquare:
                return Localization.SquareWaveContinuous;
            case ETalvedexDriverMode.OncePerTriggerWfSquare:
                return Localization.SquareWaveOncePerTrigger;
            case ETalvedexDriverMode.ContinuousWfSstaircase:
                return Localization.StaircaseWaveContinuous;
            case ETalvedexDriverMode.OncePerTriggerWfSstaircase:
                return Localization.StaircaseWaveOncePerTrigger;
            case ETalvedexDriverMode.ContinuousWfTriangle:
                return Localization.TriangleWaveContinuous;
            case ETalvedexDriverMode.OncePerTriggerWfTriangle:
                return Localization.TriangleWaveOncePerTrigger;
            default:
                return Localization.Unknown;
        }
    }

    /// <summary>
    /// Only Continuous, Switched and Analog keep their own label; every other value, including
    /// Unknown, falls to the default and reads as waveform mode.
    /// </summary>
    public string ConvertModeToOperationModeString(ETalvedexDriverMode mode)
    {
        switch (mode)
        {
            case ETalvedexDriverMode.Continuous:
                return Localization.ContinuousMode;
            case ETalvedexDriverMode.Switched:
                return Localization.SwitchedMode;
            case ETalvedexDriverMode.Analog:
                return Localization.AnalogMode;
            default:
                return Localization.WaveformMode;
        }
    }

    /// <summary>
    /// Splits a waveform mode into its shape label and its trigger label; for example,
    /// ContinuousWfTriangle gives TriangleWave with Continuous.
    /// </summary>
    public WaveformTriggerPair ConvertModeToWaveformTriggerPair(ETalvedexDriverMode mode)
    {
        switch (mode)
        {
            case ETalvedexDriverMode.OncePerTriggerWfStepPoints:
                // The first argument is the waveform label and the second is the trigger label,
                // matching the constructor's order.
                return new WaveformTriggerPair(Localization.StepPoints, Localization.OncePerTrigger);
            case ETalvedexDriverMode.ContinuousWfStepPoints:
                return new WaveformTriggerPair(Localization.StepPoints, Localization.Continuous);
            case ETalvedexDriverMode.ContinuousWfSawTooth:
                return new WaveformTriggerPair(Localization.SawtoothWave, Localization.Continuous);
            case ETalvedexDriverMode.OncePerTriggerWfSawTooth:
                return new WaveformTriggerPair(Localization.SawtoothWave, Localization.OncePerTrigger);
            case ETalvedexDriverMode.ContinuouseWfSine:
                return new WaveformTriggerPair(Localization.SineWave, Localization.Continuous);
            case ETalvedexDriverMode.OncePerTriggerWfSine:
                return new WaveformTriggerPair(Localization.SineWave, Localization.OncePerTrigger);
            case ETalvedexDriverMode.ContinuousWfSquare:
                return new WaveformTriggerPair(Localization.SquareWave, Localization.Continuous);
            case ETalvedexDriverMode.OncePerTriggerWfSquare:
                return new WaveformTriggerPair(Localization.SquareWave, Localization.OncePerTrigger);
            case ETalvedexDriverMode.ContinuousWfSstaircase:
                return new WaveformTriggerPair(Localization.StaircaseWave, Localization.Continuous);
            case ETalvedexDriverMode.OncePerTriggerWfSstaircase:
                return new WaveformTriggerPair(Localization.StaircaseWave, Localization.OncePerTrigger);
            case ETalvedexDriverMode.ContinuousWfTriangle:
                return new WaveformTriggerPair(Localization.TriangleWave, Localization.Continuous);
            case ETalvedexDriverMode.OncePerTriggerWfTriangle:
                return new WaveformTriggerPair(Localization.TriangleWave, Localization.OncePerTrigger);
            // Continuous, Switched, Analog, Unknown and any unlisted value all get square wave
            // once per trigger. Passing such a pair back through ConvertTriggerPairToMode
            // therefore yields OncePerTriggerWfSquare, not the mode that went in.
            default:
                return new WaveformTriggerPair(Localization.SquareWave, Localization.OncePerTrigger);

        }
    }

    /// <summary>
    /// Inverse of ConvertModeToWaveformTriggerPair for its twelve waveform modes: the trigger type
    /// picks the continuous or the once-per-trigger branch, then the waveform type picks the shape.
    /// Both strings must be non-null because Equals is called on them, and the comparison uses
    /// ordinal string equality.
    /// </summary>
    public ETalvedexDriverMode ConvertTriggerPairToMode(WaveformTriggerPair triggerPair)
    {
        // Any trigger type other than the Continuous label is treated as once per trigger,
        // including an unrecognized string.
        if (triggerPair.TriggerType.Equals(Localization.Continuous))
        {
            if (triggerPair.WaveformType.Equals(Localization.StepPoints))
            {
                return ETalvedexDriverMode.ContinuousWfStepPoints;
            }

            if (triggerPair.WaveformType.Equals(Localization.SquareWave))
            {
                return ETalvedexDriverMode.ContinuousWfSquare;
            }

            if (triggerPair.WaveformType.Equals(Localization.TriangleWave))
            {
                return ETalvedexDriverMode.ContinuousWfTriangle;
            }

            if (triggerPair.WaveformType.Equals(Localization.SineWave))
            {
                return ETalvedexDriverMode.ContinuouseWfSine;
            }

            if (triggerPair.WaveformType.Equals(Localization.StaircaseWave))
            {
                return ETalvedexDriverMode.ContinuousWfSstaircase;
            }

            if (triggerPair.WaveformType.Equals(Localization.SawtoothWave))
            {
                return ETalvedexDriverMode.ContinuousWfSawTooth;
            }
        }
        else
        {
            // Checks the same six shapes as the continuous branch, mapped to their
            // once-per-trigger modes.
            if (triggerPair.WaveformType.Equals(Localization.StepPoints))
            {
                return ETalvedexDriverMode.OncePerTriggerWfStepPoints;
            }

            if (triggerPair.WaveformType.Equals(Localization.SquareWave))
            {
                return ETalvedexDriverMode.OncePerTriggerWfSquare;
            }

            if (triggerPair.WaveformType.Equals(Localization.TriangleWave))
            {
                return ETalvedexDriverMode.OncePerTriggerWfTriangle;
            }

            if (triggerPair.WaveformType.Equals(Localization.SineWave))
            {
                return ETalvedexDriverMode.OncePerTriggerWfSine;
            }

            if (triggerPair.WaveformType.Equals(Localization.StaircaseWave))
            {
                return ETalvedexDriverMode.OncePerTriggerWfSstaircase;
            }

            if (triggerPair.WaveformType.Equals(Localization.SawtoothWave))
            {
                return ETalvedexDriverMode.OncePerTriggerWfSawTooth;
            }
        }

        // Reached when the waveform type matches none of the six shape labels; for example, "x"
        // with Continuous gives Unknown.
        return ETalvedexDriverMode.Unknown;
    }
}
