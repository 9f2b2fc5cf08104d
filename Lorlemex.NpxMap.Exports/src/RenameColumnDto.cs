/*
 * Builds an operation that renames the column From to To from two strings.
 */
namespace Lorlemex.NpxMap.Exports;

public record RenameColumnDto(string From, string To) : IOperationData
{
    public ITransformOperation Into(ExportConfigurationDto config)
    {
        return new RenameColumnOperation(
            new ColumnName(From),
        new ColumnName(To));
    }
}
