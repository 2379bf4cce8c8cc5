using System;
using System.Collections.Generic;
using System.Linq;
using GeneralXprActuatorsModule.Dtos;

namespace GeneralXprActuatorsModule.Services
{
    /// <summary>
    /// Signal generator of the XPR input-system widget: one period of one axis' drive.
    /// </summary>
    public interface ISignalGeneratorService
    {
        GeneratedWaveformDto GenerateSquareWaveform(float samplingRate, int frequency, float displacement,
            float transitionTime, float phase, float offset, float gain, float sensitivity, float resonanceFrequency,
            float qFactor);
    }

    /// <summary>
    /// The actuator plate moves between -displacement/2 and +displacement/2 (mm, plus the offset) twice a period, each
    /// move a raised-cosine step of the transition time (ms); the phase (degrees of the period) delays the steps. The
    /// plate is a resonator (resonance frequency in Hz, quality factor Q), so the drive is the step put through the
    /// inverse of that resonator, x + x'/(Q w0) + x''/w0^2, scaled by the gain and divided by the axis' sensitivity.
    /// </summary>
    public class SignalGeneratorService : ISignalGeneratorService
    {
        public GeneratedWaveformDto GenerateSquareWaveform(float samplingRate, int frequency, float displacement,
            float transitionTime, float phase, float offset, float gain, float sensitivity, float resonanceFrequency,
            float qFactor)
        {
            int count = Math.Max(2, (int)Math.Round(samplingRate / frequency));
            double step = 1.0 / samplingRate, period = count * step;
            double transition = Math.Clamp(transitionTime / 1000.0, step, period / 2), delay = phase / 360.0 * period;
            var times = Enumerable.Range(0, count).Select(i => i * step * 1000).ToList();
            var trajectory = Enumerable.Range(0, count).Select(i =>
            {
                double t = ((i * step - delay) % period + period) % period;
                // Rising step from t = 0, falling step from half the period.
                double rising = Math.Min(t, period / 2) / transition, falling = Math.Max(t - period / 2, 0) / transition;
                return offset + displacement * (Step(rising) - Step(falling)) - displacement / 2;
            }).ToList();

            double w0 = 2 * Math.PI * resonanceFrequency, scale = gain / (sensitivity > 0 ? sensitivity : 1);
            var drive = trajectory.Select((x, i) =>
            {
                double previous = trajectory[(i + count - 1) % count], next = trajectory[(i + 1) % count];
                double velocity = (next - previous) / (2 * step), acceleration = (next - 2 * x + previous) / (step * step);
                return scale * (x + velocity / (qFactor * w0) + acceleration / (w0 * w0));
            }).ToList();
            return new GeneratedWaveformDto(Tuple.Create(times, drive), Tuple.Create(times, trajectory));
        }

        /// <summary>
        /// 0 before the step, 1 after it, a raised cosine in between (progress 0..1).
        /// </summary>
        private static double Step(double progress) => progress >= 1 ? 1 : (1 - Math.Cos(Math.PI * progress)) / 2;
    }
}
