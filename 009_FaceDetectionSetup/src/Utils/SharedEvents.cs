using GeneralModuleUi;

namespace FaceDetectionSetup.Utils;

/// <summary>
/// Shared event codes this module sends; the settings widget reloads its values on
/// FaceDetectionSetupChanged.
/// </summary>
public enum SharedEvents : long
{
    FaceDetectionSetupChanged = GeneralModuleUiConstants.SharedEventCodes.PopulateSettings
}
