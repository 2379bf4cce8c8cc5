/*
 * Declares the tap geometry choices as a plain enum whose members take implicit int values from
 * their position, starting at 0.
 */
namespace NeoAPI
{
    public enum DeviceTapGeometry
    {
        /// <summary>
        /// Geometry_10X is 0 and so the default value, while Geometry_1X is 2. Inserting or
        /// reordering any member shifts the int of every member after it.
        /// </summary>
        Geometry_10X, 
        Geometry_10X_1Y, 
        Geometry_1X, 
        Geometry_1X10, 
        Geometry_1X10_1Y, 
        Geometry_1X2, 
        Geometry_1X2_1Y, 
        Geometry_1X2_1Y2, 
        Geometry_1X2_2YE, 
        Geometry_1X3, 
        Geometry_1X3_1Y, 
        Geometry_1X4, 
        Geometry_1X4_1Y, 
        Geometry_1X8, 
        Geometry_1X8_1Y, 
        Geometry_1X_1Y, 
        Geometry_1X_1Y2, 
        Geometry_1X_2YE, 
        Geometry_2X, 
        Geometry_2X2, 
        Geometry_2X2E, 
        Geometry_2X2E_1Y, 
        Geometry_2X2E_2YE, 
        Geometry_2X2M, 
        Geometry_2X2M_1Y, 
        Geometry_2X2_1Y, 
        Geometry_2XE, 
        Geometry_2XE_1Y, 
        Geometry_2XE_1Y2, 
        Geometry_2XE_2YE, 
        Geometry_2XM, 
        Geometry_2XM_1Y, 
        Geometry_2XM_1Y2, 
        Geometry_2XM_2YE, 
        Geometry_2X_1Y, 
        Geometry_2X_1Y2, 
        Geometry_2X_2YE, 
        Geometry_3X, 
        Geometry_3X_1Y, 
        Geometry_4X, 
        Geometry_4X2, 
        Geometry_4X2E, 
        Geometry_4X2E_1Y, 
        Geometry_4X2_1Y, 
        Geometry_4X_1Y, 
        Geometry_8X, 
        /// <summary>
        /// Geometry_8X_1Y is the last member, with value 46.
        /// </summary>
        Geometry_8X_1Y, 
    }
}
