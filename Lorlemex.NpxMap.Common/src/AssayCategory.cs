namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Whether an assay is included in the product's results, excluded from them, or not part of the
/// product at all.
/// </summary>
public enum AssayCategory
{
    Included,
    Excluded,
    NotInProduct,
}
