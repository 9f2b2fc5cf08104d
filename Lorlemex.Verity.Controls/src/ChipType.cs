namespace Lorlemex.Verity.Controls;

/// <summary>
/// Kind of a Chip.
/// </summary>
public enum ChipType
{
    Success,
    Negative,
    Warning,
    Neutral,
    Info,
}
