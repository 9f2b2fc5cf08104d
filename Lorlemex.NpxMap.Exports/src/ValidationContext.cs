/*
 * Tracks which column names the table will have as each operation's Validate runs in pipeline
 * order, so later operations are checked against columns that earlier ones add, rename or remove,
 * with no database access. Every failure raises ExploreValidationException. Construction fails if
 * any required column is absent from the source; RenameColumn and DropColumn refuse required
 * columns, while UnpivotColumn may remove one, after which VerifyExportedColumns stops demanding
 * it.
 */
using System.Collections.Generic;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Exports;

public class ValidationContext
{
    private readonly HashSet<ColumnName> _columns;
    private readonly HashSet<ColumnName> _requiredColumns;
    private static readonly HashSet<ColumnName> DefaultRequiredColumns = new HashSet<ColumnName> { new ("Assay"), new ("AssayQC"), new ("NPX"),  new ("SampleID"), new ("SampleQC"),  new ("UniProt") };

    public ValidationContext(HashSet<ColumnName> sourceColumns): this(sourceColumns, DefaultRequiredColumns)
    {
    }
    
    public ValidationContext(HashSet<ColumnName> sourceColumns, HashSet<ColumnName> requiredColumns)
    {
        // Copies the source set, so changes made here never alter the caller's set.
        _columns = new HashSet<ColumnName>(sourceColumns);
        // The required set is kept as given, not copied, and the default one is shared by every
        // context.
        _requiredColumns = requiredColumns;
        foreach (var column in _requiredColumns)
        {
            if (!_columns.Contains(column)) throw new ExploreValidationException($"Essential column {column} was not found in input column set");
        }
    }
    
    public void EnsureColumnExists(ColumnName columnName)
    {
        if (!_columns.Contains(columnName))
        {
            throw new ExploreValidationException($"Expected column {columnName} was not found in column set");
        }
    }
    
    public void AddColumn(ColumnName columnName)
    {
        if (_columns.Contains(columnName))
        {
            throw new ExploreValidationException($"Can't add column {columnName}, it already exists in column set");
        }
        _columns.Add(columnName);
    }

    public void RenameColumn(ColumnName from, ColumnName to)
    {
        if (_requiredColumns.Contains(from))
        {
            throw new ExploreValidationException($"Can't rename essential column {from}");
        }
        
        if (!_columns.Contains(from))
        {
            throw new ExploreValidationException($"Can't rename column {from}, it was not found in column set");
        }
        // Renaming a column to its own name fails here, since from is still in the set.
        if (_columns.Contains(to))
        {
            throw new ExploreValidationException($"Can't rename column {from} to {to}, target already exists in column set");
        }
        _columns.Remove(from);
        _columns.Add(to);
    }

    public void DropColumn(ColumnName columnName)
    {
        if (_requiredColumns.Contains(columnName))
        {
            throw new ExploreValidationException($"Can't drop essential column {columnName}");
        }
        
        if (!_columns.Contains(columnName))
        {
            throw new ExploreValidationException($"Can't drop column {columnName}, it was not found in column set");
        }
        _columns.Remove(columnName);
    }

    /// <summary>
    /// Unlike DropColumn there is no required check, so unpivoting NPX removes a required column
    /// from the set.
    /// </summary>
    public void UnpivotColumn(ColumnName columnName)
    {
        if (!_columns.Contains(columnName))
        {
            throw new ExploreValidationException($"Can't unpivot column {columnName}, it was not found in column set");
        }
        _columns.Remove(columnName);
    }
    
    /// <summary>
    /// Example: after NPX is unpivoted, a list naming Assay, AssayQC, SampleID, SampleQC and
    /// UniProt passes, but leaving out UniProt throws.
    /// </summary>
    public void VerifyExportedColumns(List<ColumnName> exportedColumns)
    {
        // An empty list means the whole table is exported, as in SelectQuery, so there is nothing
        // to check.
        if (exportedColumns.Count == 0) return;
        // validate that all exported columns exist
        foreach (var column in exportedColumns)
        {
            EnsureColumnExists(column);
        }
        // validate that the required columns exist in the export
        foreach (var column in _requiredColumns)
        {
            // With an explicit list, every required column still in the column set must appear in it.
            if (_columns.Contains(column) && !exportedColumns.Contains(column)) throw new ExploreValidationException($"Required column {column} is not present in final export column list");
        }
    }
}
