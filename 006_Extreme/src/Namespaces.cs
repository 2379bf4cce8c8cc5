// Namespaces that the files name only in using lines; declaring them lets those lines stand. No type is added.
namespace Extreme.Numerics { }
namespace Extreme.Mathematics.Numerics { }
