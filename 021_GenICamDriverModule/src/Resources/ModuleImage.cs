/*
 * Supplies the module's device image by returning the embedded camera bitmap for every device,
 * whatever identifier, electronic type or product type is passed in.
 */
using System.Drawing;

using GeneralModuleUi.Device;
using LorsaLix.Dtos;

namespace GenICamDriverModule.Resources;

/// <summary>
/// <inheritdoc />
/// </summary>
public class ModuleImage : AbstractModuleImage
{
    /// <summary>
    /// <inheritdoc />
    /// </summary>
    protected override Bitmap GetBitmap(EntityId electronicId, ElectronicType electronicType, ProductType productType)
    {
        return Properties.Resources.CameraIcon;
    }
}
