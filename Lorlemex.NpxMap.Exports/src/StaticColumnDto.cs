/*
 * Describes a column added with a fixed default value and optional conditions, and converts it
 * into a static-column operation by wrapping the name and default and converting each condition in
 * order.
 */
using System.Collections.Generic;
using System.Linq;

namespace Lorlemex.NpxMap.Exports;

public class StaticColumnDto : IOperationData
{
    public required string Name { get; set; }

    public required string Default { get; set; }

    /// <summary>
    /// Empty when the JSON omits it, so the operation then carries only the default.
    /// </summary>
    public List<ColumnConditionDto> Conditions { get; set; } = [];

    public ITransformOperation Into(ExportConfigurationDto config)
    {
        return new StaticColumnOperation()
        {
            Name = new ColumnName(Name),
            Default = new CellValue(Default),
            Conditions = [.. Conditions.Select(x => x.Into())],
        };
    }
}
