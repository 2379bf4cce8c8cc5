/*
 * Turns a GDI+ bitmap from a subclass into a WPF image view. GetImage calls the abstract
 * GetBitmap, converts the result through a native GDI handle into a BitmapSource, and sets that as
 * the DataContext of a new ImageView.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using GeneralModuleUi.Mvvm.Module.View;
using LorsaLix.Dtos;

namespace GeneralModuleUi.Device
{
    public abstract class AbstractModuldeImage : IModuleImage
    {
        protected abstract Bitmap GetBitmap(EntityId electronicId, ElectronicType electronicType, ProductType productType);


        public object GetImage(EntityId electronicId, ElectronicType electronicType, ProductType productType)
        {
            return new ImageView { DataContext = ConvertBitmapToBitmapSource(GetBitmap(electronicId, electronicType, productType)) };
        }

        private BitmapSource ConvertBitmapToBitmapSource(Bitmap bitmap)
        {
            // GetHbitmap allocates a native GDI bitmap that garbage collection does not release,
            // so the finally block frees it with DeleteObject even when conversion throws.
            var hBitmap = bitmap.GetHbitmap();
            try
            {
                return Imaging.CreateBitmapSourceFromHBitmap(hBitmap, System.IntPtr.Zero, Int32Rect.Empty,
                    BitmapSizeOptions.FromEmptyOptions());
            }
            finally
            {
                DeleteObject(hBitmap);
            }
        }

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool DeleteObject(System.IntPtr hObject);
    }
}
