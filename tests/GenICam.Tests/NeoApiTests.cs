using System.Runtime.InteropServices;
using GenICamModuleSdk.Utils;
using Xunit;

namespace GenICam.Tests;

/// <summary>
/// Cases of the GenICam SDK (023).
/// </summary>
public class NeoApiTests
{
    [Fact]
    public void MonoFramesOf12And10Bits_AreScaledDownTo8Bits()
    {
        // 1600 of 4095 and 400 of 1023 are both about 39 % grey, that is 100 of 255.
        var mono12 = GCHandle.Alloc(new ushort[] { 1600, 1600 }, GCHandleType.Pinned);
        var mono10 = GCHandle.Alloc(new ushort[] { 400, 400 }, GCHandleType.Pinned);
        try
        {
            using var eight12 = BufferToMatConverters.Convert12BitToMat(new BGAPI2.Buffer(), mono12.AddrOfPinnedObject(), 2, 1);
            using var eight10 = BufferToMatConverters.Convert10BitToMat(new BGAPI2.Buffer(), mono10.AddrOfPinnedObject(), 2, 1);

            Assert.Equal((byte)100, eight12.At<byte>(0, 1));
            Assert.Equal((byte)100, eight10.At<byte>(0, 1));
        }
        finally
        {
            mono12.Free();
            mono10.Free();
        }
    }
}
