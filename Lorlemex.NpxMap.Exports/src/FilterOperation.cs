/*
 * Deletes table rows using a set of per-column filters. Validate checks that each filtered column
 * exists and that no column is filtered twice. Apply runs a single DELETE whose WHERE clause comes
 * from the combined filters.
 */
using Microsoft.Extensions.Logging;

using DuckDB.NET.Data;

using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Exports;

public class FilterOperation : ITransformOperation
{
    public required Filters Filters { get; init; }

    public void Validate(ValidationContext context, ILogger logger)
    {
        foreach (var filter in Filters)
        {
            logger.LogDebug(
                "Validating {Operation}: Filtering column {Column} using filter type: {FilterType}",
                nameof(FilterOperation),
                filter.Column,
                filter.FilterType
            );

            context.EnsureColumnExists(filter.Column);
        }

        // Two filters on the same column give a count of 2 against 1 distinct column and throw.
        if (Filters.Count > Filters.Select(x => x.Column).Distinct().Count())
        {
            throw new ExploreValidationException("Filter columns within a FilterOperation should be unique");
        }
    }

    public void Apply(DuckDBCommand command, TableName tableName, ILogger logger)
    {
        command.CommandText = $"DELETE FROM {tableName} WHERE {Filters.ToQuery()};";
        command.ExecuteNonQuery();

        // Logging happens only after the DELETE has run, so a failing statement logs nothing.
        foreach (var filter in Filters)
        {
            logger.LogInformation("Filtered column {Column} on values {Values}", filter.Column, filter.Values.Select(x => x.Value));
        }
    }
}
