using System.ComponentModel;

namespace Lorlemex.NpxMap.Common;

/// <summary>
/// The Lorlemex product a run, lot or project belongs to. None marks a runs definition that has
/// not named its product yet.
/// </summary>
public enum ProductType
{
    [Description("None")]
    None,

    [Description("Explore 3072")]
    Explore3072,

    [Description("Explore HT")]
    ExploreHT,

    [Description("Reveal")]
    Reveal,
}
