/*
 * Memory is 0 and the default; Sensor is 1.
 */
using System;

namespace NeoAPI
{
    public enum RegionAcquisitionMode
    {
        Memory, 
        Sensor, 
    }
}
