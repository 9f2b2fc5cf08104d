namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Whether a run unit's data are included or excluded in the normalized output.
/// </summary>
public enum InclusionStatus
{
    Include,
    Exclude,
}
