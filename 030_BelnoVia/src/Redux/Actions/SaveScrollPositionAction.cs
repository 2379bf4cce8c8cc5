/*
 * Redux action storing the horizontal and vertical scroll offsets as doubles for later restore.
 */
using Redux;

namespace BelnoVia.Redux.Actions;

public class SaveScrollPositionAction : IAction
{
    public SaveScrollPositionAction(double scrollHorizontal, double scrollVertical)
    {
        ScrollHorizontal = scrollHorizontal;
        ScrollVertical = scrollVertical;
    }
    
    public double ScrollHorizontal { get; set; }
    
    public double ScrollVertical { get; set; }
}
