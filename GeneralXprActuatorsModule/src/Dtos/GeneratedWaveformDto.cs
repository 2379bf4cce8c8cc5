using System;
using System.Collections.Generic;

namespace GeneralXprActuatorsModule.Dtos
{
    /// <summary>
    /// One period of one axis as the signal generator makes it: the drive values to write to the board (Waveform) and
    /// the displacement the actuator follows with them (Trajectory), each as sample times (ms) and values (mm).
    /// </summary>
    public class GeneratedWaveformDto
    {
        public GeneratedWaveformDto(Tuple<List<double>, List<double>> waveform, Tuple<List<double>, List<double>> trajectory)
        {
            Waveform = waveform;
            Trajectory = trajectory;
        }

        public Tuple<List<double>, List<double>> Waveform { get; }

        public Tuple<List<double>, List<double>> Trajectory { get; }
    }
}
