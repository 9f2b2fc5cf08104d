using System.ComponentModel;

namespace Lorlemex.NpxMap.Common;

/// <summary>
/// The primary cause for excluding a run unit, recorded in a run log annotation; None when there
/// is none.
/// </summary>
public enum PrimaryCause
{
    [Description("None")]
    None,

    [Description("Instrument error")]
    InstrumentError,

    [Description("Cross contamination")]
    CrossContamination,
}
