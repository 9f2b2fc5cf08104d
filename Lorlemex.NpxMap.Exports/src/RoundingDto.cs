using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Exports;

/// <summary>
/// Type defaults to Common when omitted.
/// </summary>
public record RoundingDto(string column, int decimals, RoundingType Type = RoundingType.Common) : IOperationData
{
    public ITransformOperation Into(ExportConfigurationDto config)
    {
        return new RoundingOperation(new ColumnName(column), new RoundingValue(decimals), Type);
    }
}
