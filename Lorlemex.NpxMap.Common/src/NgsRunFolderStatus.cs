using System.ComponentModel;

namespace Lorlemex.NpxMap.Common;

/// <summary>
/// How the run units of a run folder fit the project's product type.
/// </summary>
public enum NgsRunFolderStatus
{
    [Description("No issues")]
    None,

    [Description("The run folder holds no run units of the project's product type")]
    ProductTypeRunMismatch,

    [Description("The run folder holds run units of several product types")]
    MixedRun,

    [Description("Fewer run units than expected were found; the missing counts are assumed not detected")]
    CountsAssumedNotDetected,
}
