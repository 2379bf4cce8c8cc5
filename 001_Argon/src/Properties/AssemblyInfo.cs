using System.Reflection;

// The program's version, the newest one the revision history (FormRevisionHistory) names; the
// about box and the splash screen show it through Application.ProductVersion.
[assembly: AssemblyTitle("Argon")]
[assembly: AssemblyProduct("Argon")]
[assembly: AssemblyVersion("4.0.1.0")]
[assembly: AssemblyFileVersion("4.0.1.0")]
