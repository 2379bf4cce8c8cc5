/*
 * Declares an empty internal class, with no members.
 */
namespace Extreme {
  internal class CAB {
  }
}
