/*
 * Pairs an expected and an actual assay QC warning for one plate, panel, block and assay, and
 * renders them as one fixed-width text line.
 */
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;

namespace Lorlemex.NpxMap.Cli;

public class ErrorRecord
{
    public ErrorRecord(
        PlateId plateId,
        string panel,
        Block block,
        string assay,
        AssayQcWarn expectedAssayQc,
        AssayQcWarn actualAssayQc
    )
    {
        PlateId = plateId;
        Panel = panel;
        Block = block;
        Assay = assay;
        ExpectedAssayQc = expectedAssayQc;
        ActualAssayQc = actualAssayQc;
    }

    public PlateId PlateId { get; init; }
    public string Panel { get; init; }
    public Block Block { get; init; }
    public string Assay { get; init; }
    public AssayQcWarn ExpectedAssayQc { get; init; }
    public AssayQcWarn ActualAssayQc { get; init; }

    /// <summary>
    /// Callers pass the longest plate ID and assay lengths so columns line up across records, and
    /// each padded field gets four extra spaces of gap. For example, with maxLengthPlateId 10,
    /// plate ID "P1" is padded to 14 characters.
    /// </summary>
    public string FormatMessage(ProductType productType, int maxLengthPlateId, int maxLengthAssay)
    {
        var plateIdString = $"PlateId: {PlateId.Value.PadRight(maxLengthPlateId + 4)}";
        // The panel column appears only for Explore 3072 and the block column only for Explore HT; other
        // product types show neither.
        var panelString = productType == ProductType.Explore3072 ? $"Panel: {Panel.PadRight(28)}" : "";
        var blockString = productType == ProductType.ExploreHT ? $"Block {Block.ToShortName().PadRight(5)}" : "";
        var assayString = $"Assay: {Assay.PadRight(maxLengthAssay + 4)}";
        var warningsString =
            $"Expected Assay QC: {ExpectedAssayQc.ToString().PadRight(8)}" + $"Actual Assay QC: {ActualAssayQc.ToString().PadRight(8)}";

        return $"{plateIdString}{panelString}{blockString}{assayString}{warningsString}";
    }
}
