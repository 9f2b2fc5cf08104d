/*
 * Holds the settings for one export and checks them before anything runs. Validate first rejects
 * structural problems (more than one unpivot step, repeated exported or force-quoted columns). It
 * then replays each operation in list order against the shared validation context, so the
 * context's column set reflects every drop and addition. Only after that does it check the
 * exported and force-quoted columns against that final set. GetFormatCommand turns the file type
 * into the command that writes the output.
 */
using System.Linq;

using Microsoft.Extensions.Logging;

using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Exports;


public class ExportConfiguration
{
    public required List<ITransformOperation> Operations { get; init; }
    public required List<ColumnName> ExportedColumns { get; init; }
    public required TransformFileType FileType { get; init; }
    public required Delimiter Delimiter { get; init; }
    public required NullString NullString { get; init; }
    public required List<ColumnName> ForceQuoteColumns { get; init; }

    public void Validate(ValidationContext validationContext, ILogger logger)
    {
        EnsureOnlyOneUnpivotOperation();
        EnsureExportedColumnsAreUnique();
        EnsureForceQuoteColumnsAreUnique();

        foreach (var operation in Operations)
        {
            operation.Validate(validationContext, logger);
        }

        validationContext.VerifyExportedColumns(ExportedColumns);

        foreach (var column in ForceQuoteColumns)
        {
            validationContext.EnsureColumnExists(column);
        }
    }

    private void EnsureOnlyOneUnpivotOperation()
    {
        if (this.Operations.OfType<UnpivotOperation>().Count() > 1)
        {
            throw new ExploreValidationException("Performing more than one UnpivotOperation is currently not supported");
        }
    }

    private void EnsureExportedColumnsAreUnique()
    {
        // Distinct shrinks the count only when a name repeats: [a, b, a] gives 2 distinct against
        // 3 entries and throws.
        if (this.ExportedColumns.Distinct().Count() < this.ExportedColumns.Count())
        {
            throw new ExploreValidationException($"All columns in exported columns must be unique");
        }
    }

    private void EnsureForceQuoteColumnsAreUnique()
    {
        if (this.ForceQuoteColumns.Distinct().Count() < this.ForceQuoteColumns.Count())
        {
            throw new ExploreValidationException($"All columns in force quoted columns must be unique");
        }
    }

    public ITransformExportCommand GetFormatCommand(ParquetMetadata metadata)
    {
        // Parquet output takes the metadata and exported columns. Delimited output ignores the
        // metadata and uses the delimiter, null string and force-quote list. Any other file type
        // throws.
        return FileType switch
        {
            TransformFileType.Parquet => new ParquetExportCommand(metadata, ExportedColumns),
            TransformFileType.Delimited => new CsvExportCommand(ExportedColumns, Delimiter, NullString, ForceQuoteColumns),
            _ => throw new InvalidOperationException($"Unknown {nameof(TransformFileType)}: {FileType}")
        };
    }
}
