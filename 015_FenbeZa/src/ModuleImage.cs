/*
 * Picks the picture shown for a connected device. When a product type is given, a lens picture is
 * chosen by its type string. Otherwise a driver base-unit picture is chosen from the firmware
 * version that the device's controller reports. GetBitmap is the override entry point, and the two
 * static helpers hold the lookup rules.
 */
using System.Drawing;
using FenbeZa.Holders;
using FenbeZa.Properties;
using GeneralLensesModule;
using GeneralModuleUi.Device;
using LorsaLix.Dtos;
using Unity;

namespace FenbeZa
{
    public class ModuleImage : AbstractModuleImage
    {
        /// <summary>
        /// Unity sets this by property injection, so it must be assigned before GetBitmap runs; the
        /// getter is private, so only this class reads it.
        /// </summary>
        [Dependency] public ITalvedexDriverDeviceControllerHolder ControllerHolder { private get; set; }

        protected override Bitmap GetBitmap(EntityId electronicId, ElectronicType electronicType, ProductType productType)
        {
            // The controller is queried on every call, including calls where productType is set.
            var firmwareVersion = ControllerHolder.GetController(electronicId).GetFirmwareVersion();
            return productType != null ? GetProductImage(productType) : GetElectronicImage(firmwareVersion);
        }

        private static Bitmap GetProductImage(ProductType productType)
        {
            // Matches the full type string exactly and case-sensitively; any other text, including
            // a different suffix, falls back to the UnknownLens image.
            switch (productType.Type)
            {
                case "EL-10-30-TC (Talvedex)":
                    return GeneralLensesModule.Properties.Resources.EL_10_30_TC;
                case "EL-10-30-C (Talvedex)":
                    return GeneralLensesModule.Properties.Resources.EL_10_30_C;
                case "EL-10-30 (Talvedex)":
                    return GeneralLensesModule.Properties.Resources.EL_10_30_TC;
                case "EL-16-40-TC (Talvedex)":
                    return GeneralLensesModule.Properties.Resources.EL_16_40_TC;
                case "EL-16-40-OF (Talvedex)":
                    return GeneralLensesModule.Properties.Resources.EL_16_40_TC;
                default:
                    return GeneralLensesModule.Properties.Resources.UnknownLens;
            }
        }

        private static Bitmap GetElectronicImage(string firmwareVersion)
        {
            // The 180 test runs first, so a version containing both 180 and 160 gets the
            // Talvedex_Driver_CL180_base_unit image; a version containing neither gets the CL191
            // image.
            if (firmwareVersion.Contains("180"))
            {
                return Properties.Resources.Talvedex_Driver_CL180_base_unit;
            }

            return firmwareVersion.Contains("160") ? Properties.Resources.Talvedex_Driver_CL160_base_unit : Properties.Resources.Talvedex_Driver_CL191_base_unit;
        }
    }
}
