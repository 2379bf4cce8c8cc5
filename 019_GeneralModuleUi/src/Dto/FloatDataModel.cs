using System.Globalization;

namespace GeneralModuleUi.Dto;

/// <summary>
/// Model that provides actual projected float value with its string representation.
/// </summary>
public class FloatDataModel
{
	public FloatDataModel(float value)
	{
		Value = value;
		// The text follows the current culture, so 1.5 shows as "1,5" where the decimal separator
		// is a comma.
		Representation = value.ToString(CultureInfo.CurrentCulture);
		IsSet = true;
	}

	public float Value { get; set; }
	
	public string Representation { get; set; }
	
	public bool IsSet { get; set; }

	public override string ToString()
		=> Representation;
}
