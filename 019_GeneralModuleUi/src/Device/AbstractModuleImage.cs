/*
 * Wraps a subclass-supplied bitmap in an ImageView. GetImage asks GetBitmap for the given
 * electronic id, electronic type and product type, converts the bitmap to an image source, and
 * sets that source as the view's DataContext.
 */
using GeneralModuleUi.Mvvm.Module.View;
using LorsaLix.Dtos;

namespace GeneralModuleUi.Device
{
    public abstract class AbstractModuleImage : IModuleImage
    {
        protected abstract System.Drawing.Bitmap GetBitmap(EntityId electronicId, ElectronicType electronicType,
            ProductType productType);

        public object GetImage(EntityId electronicId, ElectronicType electronicType, ProductType productType)
        {
            return new ImageView
            {
                DataContext = LorsaLix.LorsaLixConstants.ImageSourceFromBitmap(
                    GetBitmap(electronicId, electronicType, productType))
            };
        }
    }
}
