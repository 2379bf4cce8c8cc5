/*
 * Bit flags for kinds of implicit use. Default combines the first three flags into 7 and may refer
 * to them before they are declared.
 */
namespace EepromDecodersModule.Properties;

[System.Flags]
public enum ImplicitUseKindFlags {
  Default = Access | Assign | InstantiatedWithFixedConstructorSignature, 

  Access = 1, 
  Assign = 1 << 1, 
  InstantiatedWithFixedConstructorSignature = 1 << 2, 
  InstantiatedNoFixedConstructorSignature = 1 << 3
}
