namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Whether an assay is a regular assay or one of the three internal control assays.
/// </summary>
public enum AssayType
{
    Assay,
    ExtensionControl,
    IncubationControl,
    AmplificationControl,
    // Barcode kinds of the preprocessing barcode tables: "control" rows are the internal control
    // assays, "pss" rows the product specific sequences.
    Control,
    ProductSpecificSequence,
}
