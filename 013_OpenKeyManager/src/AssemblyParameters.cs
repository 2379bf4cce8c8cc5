using System;

[assembly: System.Runtime.InteropServices.ComVisible(false)]
[assembly: System.Reflection.AssemblyVersion("3.0.47.702")]
[assembly: System.Reflection.AssemblyFileVersion("3.0.47.702")]

/// <summary>
/// ReleaseDate and the version attributes above are set independently; nothing keeps them in step.
/// </summary>
static class AssemblyParameters
{
	/// <summary>
	/// Дата выпуска данной версии
	/// </summary>
	/// <remarks>Формат даты: "год, месяц, день"</remarks>
	public static readonly DateTime ReleaseDate = new DateTime(2024, 8, 14);
}
