namespace Lorlemex.NpxMap.QC;

/// <summary>
/// Assay warning on a plate block, as exported in the AssayQCWarn column; the names are the
/// exported AssayQC texts.
/// </summary>
public enum AssayQcWarn
{
    NA = 0,
    PASS = 1,
    WARN = 2
}
