/*
 * Plain settable holder for one library's read counts and percentages, with no behaviour.
 */
namespace Lorlemex.NpxMap.Common;

public class LibraryMetadataV2
{
    public int LibraryNumber { get; set; }
    public long Reads { get; set; }
    public long ReadsPf { get; set; }
    public double PercentPhix { get; set; }
    public double PercentReadsPf { get; set; }
}
