/*
 * A context menu entry for a widget's action button, pairing a display name with a numeric id.
 */
namespace GeneralModuleUi.Mvvm.Module.Model
{
    public class ActionButtonContextMenuItem
    {
        public int Id { get; set; }
        public string ActionName { get; set; }

        public ActionButtonContextMenuItem(string actionName, int id)
        {
            ActionName = actionName;
            Id = id;
        }
    }
}
