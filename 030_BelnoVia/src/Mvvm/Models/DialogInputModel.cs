/*
 * Declares an empty model class that holds no fields or members.
 */
namespace BelnoVia.Mvvm.Models
{
	public class DialogInputModel
	{
	}
}
