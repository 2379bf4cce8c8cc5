/*
 * Fastest (0) or Strict (1) handling of mutability.
 */
namespace Extreme.Mathematics;
public enum MutabilityBehaviour
{
	Fastest,
	Strict
}
