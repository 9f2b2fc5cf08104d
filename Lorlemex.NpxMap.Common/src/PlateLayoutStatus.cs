using System.ComponentModel;

namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Outcome of <see cref="PlateLayout.Validate"/> that does not stop the import.
/// </summary>
public enum PlateLayoutStatus
{
    [Description("No issues")]
    None,

    [Description("The plate layout needs at least one negative control and two plate controls")]
    TooFewControls,
}
