namespace Extreme.Mathematics.Generic
{
  /// <summary>
  /// Associates a type with an algorithm key.
  /// The type can be specialized and substituted by a type with equal or more features.
  /// </summary>
  [System.AttributeUsage(System.AttributeTargets.Class | System.AttributeTargets.Struct, AllowMultiple = false)]
  public class CanSpecializeAttribute : System.Attribute
  {
    /// <summary>
    /// AllowMultiple is false, so a class or struct carries at most one key and base type through
    /// this attribute, unlike TypeAssociationAttribute.
    /// </summary>
    private string associationKey;
    private System.Type type;

    /// <summary>
    /// Initializes a new instance of the <see cref="CanSpecializeAttribute"/> class.
    /// </summary>
    /// <param name="associationKey">
    /// The key with which the association is associated.
    /// </param>
    /// <param name="baseType">
    /// The type that can be specialized
    /// and substituted by another type.
    /// </param>
    public CanSpecializeAttribute(string associationKey, System.Type baseType)
    {
      // The arguments are stored as given, with no check for null or empty values.
      this.associationKey = associationKey;
      this.type = baseType;
    }

    /// <summary>
    /// Gets the key with which the association is associated.
    /// </summary>
    /// <value>The key.</value>
    public string AssociationKey
    {
      get { return associationKey; }
    }

    /// <summary>
    /// Gets the type that can be specialized
    /// and substituted by another type.
    /// </summary>
    /// <value>The type.</value>
    public System.Type BaseType
    {
      get { return type; }
    }
  }
}
