using System.Reflection;

// Read by the About dialog and the update check.
[assembly: AssemblyProduct("BelnoVia")]
[assembly: AssemblyVersion("1.0.0.0")]
