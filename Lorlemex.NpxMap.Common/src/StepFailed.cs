using System.ComponentModel;

namespace Lorlemex.NpxMap.Common;

/// <summary>
/// The lab step that failed, recorded in a run log annotation; None when no step failed.
/// </summary>
public enum StepFailed
{
    [Description("None")]
    None,
}
