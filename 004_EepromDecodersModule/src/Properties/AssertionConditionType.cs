/*
 * Names four assertion conditions, numbered 0 to 3 in order.
 */
namespace EepromDecodersModule.Properties;

public enum AssertionConditionType {
  IS_TRUE = 0, 
  IS_FALSE = 1, 
  IS_NULL, 
  IS_NOT_NULL
}
