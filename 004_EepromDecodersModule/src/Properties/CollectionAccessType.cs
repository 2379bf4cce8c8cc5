namespace EepromDecodersModule.Properties;

/// Describes in what way the marked element is accessed.
[System.Flags]
public enum CollectionAccessType {
  None = 0, 

  /// <summary>
  /// A flag value, so it can be combined with the modifying kinds.
  /// </summary>
  Read = 1 << 0, 

  /// Method can change the content of existing elements of the collection / enumerable. The references in the collection are not changed.
  ModifyExistingContent = 1 << 1, 

  /// Method can update the content of existing elements of the collection / enumerable. That includes adding elements, removing elements and changing existing references in the collection.
  UpdatedContent = ModifyExistingContent | (1<<2)
}
