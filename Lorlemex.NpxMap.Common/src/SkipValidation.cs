namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Selects the constructors that wrap an already-valid value without checking it again.
/// </summary>
public enum SkipValidation
{
    Yes,
}
