using System;
using System.Linq;
using System.Reflection;

namespace LorsaLix;

/// <summary>
/// Helpers and fixed values shared by the platform and its modules.
/// </summary>
public static partial class LorsaLixConstants
{
    /// <summary>
    /// Type names of the electronics driven through a device controller resolver (setups are not
    /// listed).
    /// </summary>
    public static class Electronics
    {
        public const string MrE2 = "MR-E-2";
        public const string XprDriver = "XPR-Driver";
        public const string GardasoftDriver = "Gardasoft-Driver";
        public const string GenICamCamera = "GenICamCamera";
        public const string Icc4C = "ICC-4C";
        public const string Ecc1C = "ECC-1C";
        public const string Icc1C = "ICC-1C";
        public const string ElE4Driver = "ElE4Driver";
    }

    /// <summary>
    /// Ids of the device systems of the ElE4 driver.
    /// </summary>
    public static class ElE4Systems
    {
        public const long FocalPower = 1;
    }

    /// <summary>
    /// True when a and b differ by less than the tolerance.
    /// </summary>
    public static bool FloatEquals(float a, float b, double tolerance = 0.00001)
    {
        return Math.Abs(a - b) < tolerance;
    }

    public static bool DoubleEquals(double a, double b, double tolerance = 0.00001)
    {
        return Math.Abs(a - b) < tolerance;
    }

    /// <summary>
    /// Reverses the byte order in place (e.g. little- to big-endian).
    /// </summary>
    public static void ReverseArray(byte[] array)
    {
        Array.Reverse(array);
    }

    /// <summary>
    /// Reads a one-byte value as it stands, and two bytes as an unsigned 16-bit value in the machine's byte order.
    /// </summary>
    public static ushort ConvertToUShort(byte[] bytes)
    {
        return bytes.Length == 1 ? bytes[0] : BitConverter.ToUInt16(bytes, 0);
    }

    /// <summary>
    /// The public constants declared in the given class.
    /// </summary>
    public static FieldInfo[] GetConstants(Type type)
    {
        return type.GetFields(BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy)
            .Where(field => field.IsLiteral && !field.IsInitOnly)
            .ToArray();
    }
}
