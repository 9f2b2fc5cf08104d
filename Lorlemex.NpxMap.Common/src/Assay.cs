/*
 * Holds one assay as a set of required, init-only typed values: names, identifiers, both barcodes,
 * type, category, block and a lot factor. Every value must be set in the object initializer and
 * cannot change later. ControlAssay inherits all of them and adds a lower and an upper limit.
 */
using System.CodeDom.Compiler;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace Lorlemex.NpxMap.Common;

public class Assay
{
    public required AssayName AssayName { get; init; }
    public required LorlemexId LorlemexId { get; init; }
    public required UniprotId UniprotId { get; init; }
    public required ForwardBarcode ForwardBarcode { get; init; }
    public required ReverseBarcode ReverseBarcode { get; init; }
    public required AssayType AssayType { get; init; }
    public required AssayCategory AssayCategory { get; init; }
    public required Block Block { get; init; }
    public required PlateControlLotFactor PlateControlLotFactor { get; init; }
}
#pragma warning restore

#pragma warning disable
public class ControlAssay
    : Assay
{
    public required LowerLimit LowerLimit { get; init; }
    public required UpperLimit UpperLimit { get; init; }
}
#pragma warning restore
