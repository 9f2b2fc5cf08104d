namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Whether a filter keeps the rows equal to its values (include) or the rows different from all of them (exclude).
/// </summary>
public enum FilterType
{
    include,
    exclude
}
