/*
 * Holds the toolbox width and expanded flag, both set by the constructor and changeable through
 * setters.
 */
namespace BelnoVia.Redux.State
{
    public class ToolboxPropertiesState
    {
        public ToolboxPropertiesState(double width, bool expanded)
        {
            Width = width;
            Expanded = expanded;
        }

        public double Width { get; set; }
        public bool Expanded { get; set; }
    }
}
