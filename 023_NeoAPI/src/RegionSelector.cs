/*
 * All takes 0, so RegionN is N plus 1: Region7 is 8.
 */
namespace NeoAPI
{
    public enum RegionSelector
    {
        All, 
        Region0, 
        Region1, 
        Region2, 
        Region3, 
        Region4, 
        Region5, 
        Region6, 
        Region7, 
        Scan3dExtraction0, 
        Scan3dExtraction1, 
        Scan3dExtraction2, 
    }
}
