using LorsaLix.Dtos;

namespace XprDriverModuleSdk.Device.Properties;

/// <summary>
/// Property containing the board firmware version.
/// </summary>
/// <param name="property">The version as string.</param>
public class BoardVersionProperty(string? property = null) : IProperty
{
    /// <inheritdoc />
    public int Id => 11;

    /// <summary>
    /// Formatted as "major.minor.build (id/100-branch-type)", for example "1.2.3 (12-05-R)" for ID
    /// 1234 and branch 5.
    /// </summary>
    public string? Property { get; } = property;
}
