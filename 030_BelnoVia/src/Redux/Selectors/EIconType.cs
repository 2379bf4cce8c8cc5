/*
 * Names four arrow directions, each tagged through its Description attribute with the name of a
 * drop-circle icon.
 */
using System.ComponentModel;

namespace BelnoVia.Redux.Selectors
{
    public enum EIconType
    {
        [Description("ArrowDownDropCircle")]
        ArrowDown,
        [Description("ArrowRightDropCircle")]
        ArrowRight,
        [Description("ArrowLeftDropCircle")]
        ArrowLeft,
        [Description("ArrowUpDropCircle")]
        ArrowUp
    }
}
