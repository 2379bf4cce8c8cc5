using BelnoVia.Dto;
using LorsaLix.Dtos;

namespace BelnoVia.Redux.State;

/// <summary>
/// Toolbox component state.
/// </summary>
public class ToolboxState : AbstractCopy<ToolboxState>
{
    /// <summary>
    /// Sub state of toolbox properties.
    /// </summary>
    public ToolboxPropertiesState ToolboxProperties { get; set; }

    /// <summary>
    /// Sub state of electronics.
    /// </summary>
    public ElectronicsState Electronics { get; set; }

    /// <summary>
    /// Sub state of the product.
    /// </summary>
    public ProductsState Products { get; set; }

    /// <summary>
    /// Sub state of systems.
    /// </summary>
    public DeviceSystemsState Systems { get; set; }

    /// <summary>
    /// Stores the four sub states as given, so each must be non-null before selectors such as
    /// SystemsSelector and ProductSelector read them.
    /// </summary>
    public ToolboxState(ToolboxPropertiesState toolbox, ElectronicsState electronics, ProductsState products, DeviceSystemsState systems)
    {
        ToolboxProperties = toolbox;
        Electronics = electronics;
        Products = products;
        Systems = systems;
    }
}
