/*
 * Converts a string clause and value pair into a typed ColumnCondition.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Exports;

public record ColumnConditionDto(string Clause, string Value)
{
    public ColumnCondition Into() => new ColumnCondition(new WhereClause(Clause), new CellValue(Value));
};
