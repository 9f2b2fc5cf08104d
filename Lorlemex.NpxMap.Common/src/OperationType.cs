namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Kind of transform operation in an export configuration; picks the DTO that an operation's data is parsed into.
/// </summary>
public enum OperationType
{
    DropColumn,
    Filters,
    Mapping,
    RenameColumn,
    Rounding,
    Sort,
    StaticColumn,
    Unpivot
}
