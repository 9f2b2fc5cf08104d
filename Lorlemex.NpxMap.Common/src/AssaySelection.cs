namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Which assays of a block <see cref="LotExtensions.NonControlAssays"/> returns.
/// </summary>
public enum AssaySelection
{
    /// <summary>Only assays of category Included.</summary>
    IncludedOnly,

    /// <summary>Every assay except those of category NotInProduct.</summary>
    AllInProduct,

    /// <summary>Every assay of the block.</summary>
    AllWithCounts,
}
