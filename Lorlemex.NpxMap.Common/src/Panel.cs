using System.ComponentModel;

namespace Lorlemex.NpxMap.Common;

/// <summary>
/// The Explore 3072 panels, the eight Explore HT blocks and Reveal. Descriptions are the names with
/// spaces for underscores, so "Block 1" and Block_1 map onto each other. Undefined is a panel that
/// could not be determined.
/// </summary>
public enum Panel
{
    [Description("Undefined")]
    Undefined,

    [Description("Cardiometabolic")]
    Cardiometabolic,

    [Description("Inflammation")]
    Inflammation,

    [Description("Neurology")]
    Neurology,

    [Description("Oncology")]
    Oncology,

    [Description("Cardiometabolic II")]
    Cardiometabolic_II,

    [Description("Inflammation II")]
    Inflammation_II,

    [Description("Neurology II")]
    Neurology_II,

    [Description("Oncology II")]
    Oncology_II,

    [Description("Block 1")]
    Block_1,

    [Description("Block 2")]
    Block_2,

    [Description("Block 3")]
    Block_3,

    [Description("Block 4")]
    Block_4,

    [Description("Block 5")]
    Block_5,

    [Description("Block 6")]
    Block_6,

    [Description("Block 7")]
    Block_7,

    [Description("Block 8")]
    Block_8,

    [Description("Reveal")]
    Reveal,
}
