using System.ComponentModel;

namespace Lorlemex.NpxMap.Common;

/// <summary>
/// The sequencing instrument a run was made on.
/// </summary>
public enum InstrumentType
{
    [Description("NextSeq 500/550")]
    NextSeq550,

    [Description("NextSeq 1000")]
    NextSeq1000,

    [Description("NextSeq 2000")]
    NextSeq2000,

    [Description("NovaSeq 6000")]
    NovaSeq6000,

    [Description("NovaSeq X")]
    NovaSeqX,

    [Description("NovaSeq X Plus")]
    NovaSeqXPlus,

    [Description("AVITI")]
    AVITI,

    [Description("DNBSEQ-T7")]
    DNBSEQT7,

    [Description("UG 100")]
    UG100,

    [Description("G4")]
    G4,
}
