/*
 * Holds one device error message together with the electronic type and product type it concerns.
 * The constructor sets all three values, and public setters can change them later.
 */
using LorsaLix.Device;

namespace LorsaLix.Dtos;

public class DeviceError
{
    public DeviceError(ElectronicProperties electronicType, ProductProperties productType, string message)
    {
        ElectronicType = electronicType;
        ProductType = productType;
        Message = message;
    }

    public ElectronicProperties ElectronicType { get; set; }
    public ProductProperties ProductType { get; set; }
    public string Message { get; set; }
}
