/*
 * Holds three settable strings: a date, a version and release notes text.
 */
namespace BelnoVia.Mvvm.Models
{
	public class DialogReleaseNotesModel
	{
		public string Date { get; set; }
		public string Version { get; set; }
		public string ReleaseNotes { get; set; }
	}
}
