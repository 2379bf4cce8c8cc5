/*
 * Names the two channels; the transporter treats anything but Channel0 as channel 1.
 */
namespace XprDriverModuleSdk.Utils;

public enum EChannel
{
    Channel0 = 0,
    Channel1 = 1
}
