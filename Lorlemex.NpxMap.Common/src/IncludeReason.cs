using System.ComponentModel;

namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Why a run unit is included in (or left out of) the project's results.
/// </summary>
public enum IncludeReason
{
    [Description("Included by default")]
    IncludedByDefault,

    [Description("Application based")]
    ApplicationBased,
}
