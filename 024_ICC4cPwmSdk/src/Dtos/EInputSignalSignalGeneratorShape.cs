namespace ICC4cPwmSdk.Dtos
{
    /// <summary>
    /// The integer values 0 to 3 identify each generator waveform shape.
    /// </summary>
    public enum EInputSignalSignalGeneratorShape
    {
        Sinusoidal = 0,
        Triangular = 1,
        Square = 2,
        Sawtooth = 3,
        /// <summary>
        /// Stairs up then down, with one trigger pulse per stair (hardware-triggered autofocus sweeps).
        /// </summary>
        EStairUpDownTrigger = 5,
    }
}
