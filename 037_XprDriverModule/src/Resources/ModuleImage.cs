/*
 * Picks the image shown for a device from its product type. A null product type gives the
 * base-unit image, known type names map to actuator images from the shared XPR resources, and any
 * other name yields null.
 */
using System.Drawing;
using GeneralXprActuatorsModule.Properties;
using LorsaLix.Dtos;
using XprDriverModule.Properties;
using ModuleImageBase = GeneralModuleUi.Device.AbstractModuleImage;

namespace XprDriverModule.Resources
{
    public class ModuleImage: ModuleImageBase
    {
        protected override Bitmap GetBitmap(EntityId electronicId, ElectronicType electronicType, ProductType productType)
        {
            if (productType == null)
            {
                return XprDriverModule.Properties.Resources.XPR_Driver_base_unit;
            }

            switch (productType.Type)
            {
                // Matching uses the full type string exactly, including case, so a name with
                // different spacing or casing falls through to the null default.
                case "XPR-20 (XPR-Driver)":
                    return GeneralXprActuatorsModule.Properties.Resources.XPR_20;
                case "XPR-25 (XPR-Driver)":
                    return GeneralXprActuatorsModule.Properties.Resources.XPR_25;
                case "XPR-33 (XPR-Driver)":
                    return GeneralXprActuatorsModule.Properties.Resources.XPR_33;
                case "XPR-9-2P (XPR-Driver)":
                    return GeneralXprActuatorsModule.Properties.Resources.XPR_9_2P;
                case "XPR-Actuator (XPR-Driver)":
                    return GeneralXprActuatorsModule.Properties.Resources.xpr_actuator;
                default: return null;
            }
        }
    }
}
