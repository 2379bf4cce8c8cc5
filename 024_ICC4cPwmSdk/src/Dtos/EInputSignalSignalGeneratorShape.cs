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
    }
}
