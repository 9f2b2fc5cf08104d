using System.ComponentModel;

namespace Lorlemex.NpxMap.QC;

/// <summary>
/// Systematic effects found on an assay or a block, one bit per effect as the readme's
/// integer representation gives them. OK is the interim value before MarkAsPassedIfOk turns it
/// into PASS; the descriptions are the texts that Display lists.
/// </summary>
[Flags]
public enum SystematicEffects
{
    NA = 0,
    OK = 0,
    PASS = 1,
    [Description("Column Gradient")]
    ColumnGradient = 1 << 1,
    [Description("Row Gradient")]
    RowGradient = 1 << 2,
    [Description("Diagonal Gradient 1")]
    DiagonalGradient1 = 1 << 3,
    [Description("Diagonal Gradient 2")]
    DiagonalGradient2 = 1 << 4,
    [Description("Diagonal Gradient 3")]
    DiagonalGradient3 = 1 << 5,
    [Description("Diagonal Gradient 4")]
    DiagonalGradient4 = 1 << 6,
    [Description("Alternating Column Pattern")]
    AltColumnPattern = 1 << 7,
    [Description("Four Column Pattern 1")]
    FourColPattern1 = 1 << 8,
    [Description("Four Column Pattern 2")]
    FourColPattern2 = 1 << 9,
    [Description("Four Column Pattern 3")]
    FourColPattern3 = 1 << 10,
    [Description("Column Effect")]
    Column = 1 << 11,
    [Description("Row Effect")]
    Row = 1 << 12
}
