/*
 * Holds one mapped row of the panel file and turns it into the shared assay model.
 * IsCorrelationAssay looks up a fixed gene list for the row's panel. ToAssay and ToControlAssay
 * copy the same identifying fields into an Assay or a ControlAssay, and ToControlAssay also
 * requires both plate-control limits.
 */
using System.Linq;

using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli;

internal class Record
{
    public required UniprotId Uniprot { get; set; }
    public required AssayName GeneName { get; set; }
    public required DarId DarId { get; set; }
    public required LorlemexId OID { get; set; }
    public required AssayType Type { get; set; }
    public required AssayCategory Category { get; set; }
    public required Block Block { get; set; }
    public required Panel Panel { get; set; }
    public required string ForwardBarcode { get; set; }
    public required string ReverseBarcode { get; set; }
    public required bool BimodalDistribution { get; set; }
    /// <summary>
    /// Null is accepted here but rejected by ToControlAssay, so only rows that become control
    /// assays need both limits.
    /// </summary>
    public required LowerLimit? LowerLimit { get; set; }
    public required UpperLimit? UpperLimit { get; set; }
    public required PlateControlLotFactor PlateControlLotFactor { get; set; }
    public required bool InCV { get; set; }

    /// <summary>
    /// Only Included counts as included, so other assays are never added to a lot's bimodal set even
    /// when flagged as bimodal.
    /// </summary>
    public bool Included => Category == AssayCategory.Included;

    /// <summary>
    /// Panels share one of three lists. Cardiometabolic, Inflammation, Neurology and Oncology use
    /// IL6 and CXCL8. Block_1 to Block_4 use LMOD1, SCRIB and IDO1. Reveal, Block_5 to Block_8 and
    /// the three _II panels use GBP1 and MAP2K1.
    /// </summary>
    public bool IsCorrelationAssay()
    {
        // Stays empty for any panel without a case below, so a row on such a panel is never a
        // correlation assay.
        List<string> correlationAssays = [];
        switch (Panel)
        {
            case Panel.Cardiometabolic:
                correlationAssays = ["IL6", "CXCL8"];
                break;
            case Panel.Inflammation:
                correlationAssays = ["IL6", "CXCL8"];
                break;
            case Panel.Neurology:
                correlationAssays = ["IL6", "CXCL8"];
                break;
            case Panel.Oncology:
                correlationAssays = ["IL6", "CXCL8"];
                break;
            case Panel.Block_1:
                correlationAssays = ["LMOD1", "SCRIB", "IDO1"];
                break;
            case Panel.Block_2:
                correlationAssays = ["LMOD1", "SCRIB", "IDO1"];
                break;
            case Panel.Block_3:
                correlationAssays = ["LMOD1", "SCRIB", "IDO1"];
                break;
            case Panel.Block_4:
                correlationAssays = ["LMOD1", "SCRIB", "IDO1"];
                break;
            case Panel.Reveal:
                correlationAssays = ["GBP1", "MAP2K1"];
                break;
            case Panel.Block_5:
                correlationAssays = ["GBP1", "MAP2K1"];
                break;
            case Panel.Block_6:
                correlationAssays = ["GBP1", "MAP2K1"];
                break;
            case Panel.Block_7:
                correlationAssays = ["GBP1", "MAP2K1"];
                break;
            case Panel.Block_8:
                correlationAssays = ["GBP1", "MAP2K1"];
                break;
            case Panel.Cardiometabolic_II:
                correlationAssays = ["GBP1", "MAP2K1"];
                break;
            case Panel.Inflammation_II:
                correlationAssays = ["GBP1", "MAP2K1"];
                break;
            case Panel.Neurology_II:
                correlationAssays = ["GBP1", "MAP2K1"];
                break;
        }
        // Exact, case-sensitive match on the gene name, so IL6 is true on Panel.Oncology and false
        // on Panel.Reveal.
        return correlationAssays.Contains(GeneName.Value);
    }

    public Assay ToAssay(ProductType productType)
    {
        return new Assay
        {
            AssayName = GeneName,
            LorlemexId = OID,
            UniprotId = Uniprot,
            ForwardBarcode = new ForwardBarcode(ForwardBarcode),
            ReverseBarcode = new ReverseBarcode(ReverseBarcode),
            AssayType = Type,
            AssayCategory = Category,
            Block = Block,
            PlateControlLotFactor = PlateControlLotFactor,
        };
    }

    /// <summary>
    /// Copies the same fields as ToAssay plus both limits. A missing limit throws
    /// ExploreValidationException rather than building a partial control.
    /// </summary>
    public ControlAssay ToControlAssay(ProductType productType)
    {
        return new ControlAssay
        {
            AssayName = GeneName,
            LorlemexId = OID,
            UniprotId = Uniprot,
            ForwardBarcode = new ForwardBarcode(ForwardBarcode),
            ReverseBarcode = new ReverseBarcode(ReverseBarcode),
            AssayType = Type,
            AssayCategory = Category,
            Block = Block,
            LowerLimit = LowerLimit ?? throw new ExploreValidationException("Control assay must have a lower limit"),
            UpperLimit = UpperLimit ?? throw new ExploreValidationException("Control assay must have a upper limit"),
            PlateControlLotFactor = PlateControlLotFactor
        };
    }
}
