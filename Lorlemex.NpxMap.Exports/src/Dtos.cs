/*
 * Enumerations for operand kinds, column value types and the data level a column belongs to, with
 * no behaviour here.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Exports;

public enum RightOperandType
{
    Null,
    Number,
    Literal,
    Column
}

public enum ColumnType
{
    Integer,
    Varchar,
    Double
}

public enum ColumnScope
{
    Project,
    AssayProject,
    Plate,
    AssayPlate,
    Library,
    RunUnit,
    Block,
    Sample,
    Assay,
    Datapoint
}
