using System.IO;
using DuckDB.NET.Data;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Exports;

/// <summary>
/// Base interface for transform operations that validates and applies its behavior to the data at hand.
/// </summary>
/// <remarks>
/// These should be structs, but since they are kept behind an interface we should use immutable classes that are initialized 
/// only once and then read only instead of a struct to avoid headaches. Since these operations are only used to import data we
/// should expect to handle 10's of MB, not 10's of GB.
/// </remarks>
public interface ITransformOperation
{
    /// <summary>
    /// Verify that the transform <b>can be</b> applied in the context of all previous transforms.
    /// </summary>
    /// <remarks>
    /// Use this to verify that all operations in a pipeline create a valid dataset for later steps
    /// </remarks>
    /// <param name="context">TransformContext containing all validated columns prior to this step</param>
    /// <param name="logger">ILogger</param>
    void Validate(ValidationContext context, ILogger logger);

    /// <summary>
    /// Apply the transform to the given DuckDB table
    /// </summary>
    /// <remarks>
    /// This is the actual transform mechanism that should be applied by the Applier class to a target
    /// connection. This must only be run after all Validation methods passes.
    /// </remarks>
    /// <param name="command">Database command to run SQL queries with</param>
    /// <param name="tableName">Table to apply transform to</param>
    /// <param name="logger">ILogger</param>
    void Apply(DuckDBCommand command, TableName tableName, ILogger logger);
}

/// <summary>
/// Interface for commands with a single Write to exporting partial database content
/// </summary>
public interface ITransformExportCommand
{
    /// <summary>
    /// Export partial (or full) contents of the given table to a file
    /// </summary>
    /// <param name="command">Database command to run SQL queries with</param>
    /// <param name="output">Target file sub class should write to</param>
    /// <param name="tableName">Table to export from</param>
    void Export(DuckDBCommand command, FileInfo output, TableName tableName);
}
