/*
 * Bit flags for implicit-use targets. WithMembers combines Itself (1) and Members (2) into 3.
 */
namespace EepromDecodersModule.Properties;

[System.Flags]
public enum ImplicitUseTargetFlags {
  Default = 1, 
  Itself = Default, 
  Members = 1 << 1, 
  WithMembers = Itself | Members
}
