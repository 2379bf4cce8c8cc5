/*
 * SeparateImages is 0 and the default; StackedImage is 1.
 */
namespace NeoAPI
{
    public enum RegionTransferMode
    {
        SeparateImages, 
        StackedImage, 
    }
}
