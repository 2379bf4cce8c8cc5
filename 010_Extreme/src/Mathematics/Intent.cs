/*
 * Six access intents, Inherit (0) through WritableView (5).
 */
namespace Extreme.Mathematics;
public enum Intent
{
	Inherit,
	ReadOnly,
	ReadOnlyCopy,
	ReadOnlyView,
	WritableCopy,
	WritableView
}
