namespace Lorlemex.NpxMap.QC;

/// <summary>
/// QC result of one block, as exported in the BlockQCFail column. The plate and negative control
/// checks OR their result in; OK (nothing set) becomes PASS at the end.
/// </summary>
[Flags]
public enum BlockQCStatus
{
    NA = 0,
    OK = 0,
    PASS = 1,
    NegativeControlFail = 2,
    PlateControlFail = 4
}
