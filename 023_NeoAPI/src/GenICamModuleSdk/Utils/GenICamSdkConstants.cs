/*
 * Holds IsDevelopment, a mutable static flag that starts false.
 */
namespace GenICamModuleSdk.Utils
{
    public static class GenICamSdkConstants
    {
        public static bool IsDevelopment = false;
    }
}
