/*
 * Converts a JSON array of filter entries into one filter operation, keeping the array order and
 * wrapping each entry's column name and every listed value in their typed forms.
 */
using System.Collections.Generic;
using System.Linq;

namespace Lorlemex.NpxMap.Exports;

public class FiltersDto : List<FilterDto>, IOperationData
{
    public ITransformOperation Into(ExportConfigurationDto config)
    {
        return new FilterOperation()
        {
            Filters = [.. this.Select(x =>
                new Filter()
                {
                    Column = new ColumnName(x.Column),
                    FilterType = x.FilterType,
                    Values = [.. x.Values.Select(s => new CellValue(s))],
                })],
        };
    }
}
