using System;

namespace Extreme.Mathematics.Generic
{
  /// <summary>
  /// Specifies an association between a type and a key.
  /// </summary>
  [AttributeUsage(
    AttributeTargets.Assembly | AttributeTargets.Class | AttributeTargets.Struct,
    AllowMultiple = true)]
  public class TypeAssociationAttribute: Attribute
  {
    /// <summary>
    /// Owner is null when the two-argument constructor is used, so readers of Owner must allow for
    /// null.
    /// </summary>
    private string key;
    private Type owner;
    private Type value;

    /// <summary>
    /// Initializes a new instance of the <see cref="TypeAssociationAttribute"/> class.
    /// </summary>
    /// <param name="owner">
    /// The type with which the association is associated.
    /// </param>
    /// <param name="key">
    /// The key with which the association is associated.
    /// </param>
    /// <param name="value">
    /// The value type for the association.
    /// </param>
    public TypeAssociationAttribute(Type owner, string key, Type value)
    {
      this.key = key;
      this.owner = owner;
      this.value = value;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TypeAssociationAttribute"/> class.
    /// </summary>
    /// <param name="key">
    /// The key with which the association is associated.
    /// </param>
    /// <param name="value">
    /// The value type for the association.
    /// </param>
    public TypeAssociationAttribute(string key, Type value)
    {
      // Without an owner the association is keyed only by key and value type.
      this.key = key;
      owner = null;
      this.value = value;
    }

    /// <summary>
    /// Gets the key with which the association is associated.
    /// </summary>
    /// <value>The key.</value>
    public string Key
    {
      get { return key; }
    }

    /// <summary>
    /// Gets the type with which the association is associated.
    /// </summary>
    /// <value>The owner.</value>
    public Type Owner
    {
      get { return owner; }
    }

    /// <summary>
    /// Gets the value type for the association.
    /// </summary>
    /// <value>The type.</value>
    public Type Value
    {
      get { return value; }
    }
  }
}
