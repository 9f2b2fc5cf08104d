/*
 * Lists the sequencing instruments a run can come from. Each member carries a Description
 * attribute holding a display name, which code that reads DescriptionAttribute can show in place
 * of the member name.
 */
using System.ComponentModel;

namespace Lorlemex.NpxMap.Common;

/// <summary>
/// The sequencing instrument a run was made on.
/// </summary>
public enum InstrumentType
{
    [Description("Illumina NextSeq 550")]
    NextSeq550,

    [Description("Illumina NextSeq 1000")]
    NextSeq1000,

    [Description("Illumina NextSeq 2000")]
    NextSeq2000,

    [Description("Illumina NovaSeq 6000")]
    NovaSeq6000,

    [Description("Illumina NovaSeq X")]
    NovaSeqX,

    [Description("Illumina NovaSeq X Plus")]
    NovaSeqXPlus,

    [Description("Element Biosciences AVITI")]
    AVITI,

    [Description("MGI Tech DNBSEQ T7")]
    DNBSEQT7,

    [Description("Ultima Genomics UG100")]
    UG100,

    [Description("G4")]
    G4,
}
