/*
 * Holds the name chosen in a rename dialog, set once through the constructor.
 */
namespace BelnoVia.Services
{
    public class RenameDialogModel
    {
        public string NewName { get; private set; }
        
        public RenameDialogModel(string newName)
        {
            NewName = newName;
        }
    }
}
