/*
 * Maps each ColumnScope value to the lowercase label used in readme text, and throws
 * InvalidOperationException for any value without a case.
 */
using Lorlemex.NpxMap.Exports;

namespace Lorlemex.NpxMap.Cli;

public static class ColumnScopeExtensions
{
    /// <summary>
    /// Run unit is the only label with a space, while compound scopes are joined with a hyphen, as
    /// in "assay-project".
    /// </summary>
    public static string ToReadmeString(this ColumnScope scope) =>
        scope switch
        {
            ColumnScope.Project => "project",
            ColumnScope.AssayProject => "assay-project",
            ColumnScope.Plate => "plate",
            ColumnScope.AssayPlate => "assay-plate",
            ColumnScope.Library => "library",
            ColumnScope.RunUnit => "run unit",
            ColumnScope.Block => "block",
            ColumnScope.Sample => "sample",
            ColumnScope.Assay => "assay",
            ColumnScope.Datapoint => "datapoint",
            _ => throw new InvalidOperationException($"Unknown {nameof(ColumnScope)}: {scope}"),
        };
}
