/*
 * Contract that returns a displayable image object for an electronic id, electronic type and
 * product type.
 */
using LorsaLix.Dtos;

namespace GeneralModuleUi.Device
{
    public interface IModuleImage
    {
        object GetImage(LorsaLix.Dtos.EntityId electronicId, ElectronicType electronicType,
            ProductType productType);
    }
}
