using System.ComponentModel;

namespace Lorlemex.NpxMap.Common;

/// <summary>
/// The state of a project; see ProjectStateExtensions.AdvanceInternal for the allowed moves.
/// </summary>
public enum ProjectState
{
    [Description("Draft")]
    Draft,

    [Description("Unlocked")]
    Unlocked,

    [Description("Locked")]
    Locked,

    [Description("Analyzed")]
    Analyzed,
}
