using System.ComponentModel;

namespace Lorlemex.NpxMap.Common;

/// <summary>
/// The operator's assessment recorded in a run log annotation; None until one is made.
/// </summary>
public enum ManualAssessment
{
    [Description("None")]
    None,
}
