/*
 * Generic Redux rename action limited to AbstractCopy types; RenameProductsReducer handles the
 * ProductItemState form.
 */
using LorsaLix.Dtos;

namespace BelnoVia.Redux.Actions;

public class RenameItemAction<TItem> : global::Redux.IAction where TItem: AbstractCopy<TItem>
{
    public RenameItemAction(TItem itemToRename, string newName)
    {
        ItemToRename = itemToRename;
        NewName = newName;
    }

    public TItem ItemToRename { get; set; }
    public string NewName { get; set; }
}
