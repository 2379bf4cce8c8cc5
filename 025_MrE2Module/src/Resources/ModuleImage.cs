/*
 * Picks the device picture from the product type: the base unit when no product type is given, the
 * MR-10-30 picture for that type, and the mirror head picture for MR-15-30 and any other type.
 */
using GeneralModuleUi.Device;
using LorsaLix.Dtos;
using System.Drawing;

namespace MrE2Module.Resources
{
    public class ModuleImage : AbstractModuleImage
    {
        protected override Bitmap GetBitmap(EntityId electronicId, ElectronicType electronicType, ProductType productType)
        {
            if (productType == null)
            {
                return Properties.Resources.MR_E_2_base_unit;
            }
            switch (productType.Type)
            {
                case "MR-15-30":
                    return Properties.Resources.MR_E_2_mirror_head;
                case "MR-10-30":
                    return Properties.Resources.MR_10_30;
                default:
                    return Properties.Resources.MR_E_2_mirror_head;
            }
        }
    }
}
