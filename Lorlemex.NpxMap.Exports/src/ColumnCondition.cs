namespace Lorlemex.NpxMap.Exports;

/// <summary>
/// A value set in a static column on the rows where the clause holds.
/// </summary>
public record ColumnCondition(WhereClause Clause, CellValue Value);
