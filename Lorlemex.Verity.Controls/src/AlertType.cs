namespace Lorlemex.Verity.Controls;

/// <summary>
/// Severity of an Alert, Banner or Toast.
/// </summary>
public enum AlertType
{
    Neutral,
    Success,
    Warning,
    Error,
}
