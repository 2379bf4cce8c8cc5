/*
 * Names two shadow depths whose Description text equals the member name.
 */
using System.ComponentModel;

namespace BelnoVia.Redux.Selectors
{
    public enum EShadowDepth
    {
        [Description("Depth0")]
        Depth0,
        [Description("Depth1")]
        Depth1
    }
}
