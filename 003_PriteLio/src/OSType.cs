/// <summary>
/// Platforms the wizard pages branch on when choosing default folders and fallbacks.
/// </summary>
public enum OSType
{
    Other,
    Mac,
    Windows
}
