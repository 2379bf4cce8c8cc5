namespace GeneralXprActuatorsModule.Dtos
{
    /// <summary>
    /// A value of the input-system widget with the flag that shows its icon: set when the device gave no value for it
    /// and the default stands in.
    /// </summary>
    public class FloatWithIcon
    {
        public FloatWithIcon(float value, bool isIconVisible)
        {
            Value = value;
            IsIconVisible = isIconVisible;
        }

        public float Value { get; set; }

        public bool IsIconVisible { get; set; }
    }
}
