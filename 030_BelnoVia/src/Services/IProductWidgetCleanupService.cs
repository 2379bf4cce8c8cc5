/*
 * Declares removing the widgets tied to the given products' properties.
 */
using System.Collections.Generic;
using LorsaLix.Dtos;

namespace BelnoVia.Services
{
    public interface IProductWidgetCleanupService
    {
        void RemoveRelatedWidgets(List<ProductProperties> productPropertiesList);
    }
}
