/*
 * Looks up, by reflection, the Offset attribute on an enum member and returns it, or null when the
 * member has none. The controller subtracts that offset from a channel number to find a product's
 * base channel.
 */
using System;

namespace ICC4cPwmSdk.Device
{
    public static class ConnectedDeviceTypeEnumExtender
    {
        public static OffsetAttribute ToOffsetAttribute(Enum value)
        {
            OffsetAttribute[] attribute = (OffsetAttribute[]) value.GetType().GetField(value.ToString())
                .GetCustomAttributes(typeof(OffsetAttribute), false);
            if (attribute.Length == 0)
            {
                return null;
            }
            return attribute[0];
        }
    }
    
    public class OffsetAttribute : Attribute
    {
        public OffsetAttribute(int offset)
        {
            Offset = offset;
        }
        public int Offset { get; }
    }
}
