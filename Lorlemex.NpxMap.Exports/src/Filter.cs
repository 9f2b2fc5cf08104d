/*
 * Builds the parenthesised SQL condition for one column's filter values.
 */
using DuckDB.NET.Data;

using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Exports;

public class Filter
{
    public required ColumnName Column { get; init; }
    public required FilterType FilterType { get; init; }
    public required List<CellValue> Values { get; init; }

    public string ToQuery()
    {
        // Exclude joins inequalities with AND, and any other type joins equalities with OR. Values
        // [1, 2] on column c give (c != 1 AND c != 2) or (c = 1 OR c = 2).
        var recoveryFilter = FilterType == FilterType.exclude
            ? string.Join(" AND ", Values.Select(x => $"{Column} != {x}"))
            : string.Join(" OR ", Values.Select(x => $"{Column} = {x}"));

        return "(" + recoveryFilter + ")";
    }
}
