/*
 * Writes an NPX parquet of the test run unit and runs a JSON transform configuration over it with
 * an in-memory database connection, following the steps of the transform command. Each invalid
 * configuration must end in an ExploreException with the expected message and leave no output file
 * behind.
 */
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Exports;
using Microsoft.Extensions.Logging.Abstractions;
using static Lorlemex.NpxMap.Tests.Exports.ExportTestData;

namespace Lorlemex.NpxMap.Tests.Exports;

/// <summary>
/// Transform configurations that are refused, applied through DuckDB to an exported NPX parquet file
/// as the transform command runs them (configurations that work: tests/Cli/PostProcessingTests).
/// </summary>
public class TransformTests : IDisposable
{
    private readonly DirectoryInfo _dir = Directory.CreateTempSubdirectory("npx-transform-");

    public void Dispose() => _dir.Delete(true);

    private FileInfo WriteNpxParquet()
    {
        var lot = Lot();
        var path = Path.Join(_dir.FullName, "NPX.parquet");
        new ParquetFile(ProjectMetadata(), PanelService(lot), [RunUnit(lot)]).WriteParquet(path, ExportProfile.NPXFile);
        return new FileInfo(path);
    }

    /// <summary>
    /// Parse, validate, load, apply and export, in the transform command's order.
    /// </summary>
    private FileInfo Transform(FileInfo input, string configJson, string outputName)
    {
        var configFile = new FileInfo(Path.Join(_dir.FullName, "config.json"));
        File.WriteAllText(configFile.FullName, configJson);
        // The configuration is written to a file first, because parsing reads it from a file.
        var config = ExportConfigurationDto.Parse(configFile).Convert();
        var logger = NullLogger.Instance;

        using var connection = DatabaseMode.Memory.CreateConnection(256, logger);
        connection.Open();
        using var command = new TransformDBCommand(connection, logger);
        var columns = command.ParseColumnHeaders(input);
        // Validation runs against the column headers read from the input, before any table is
        // created from it.
        config.Validate(new ValidationContext(columns), logger);
        var metadata = command.ParseMetadata(input);
        // The input's full path is added to the file's own metadata before the export uses it.
        metadata.Add("OriginalFileName", input.FullName);
        var table = new TableName("result");
        command.CreateTableFromFile(input, table, logger);
        foreach (var operation in config.Operations)
        {
            // Operations are applied to the single table "result", in the order the configuration
            // lists them.
            operation.Apply(command, table, logger);
        }
        var output = new FileInfo(Path.Join(_dir.FullName, outputName));
        config.GetFormatCommand(metadata).Export(command, output, table);
        return output;
    }

    [Theory]
    [InlineData("""{"type": "DropColumn", "data": {"column": "NPX"}}""", "Can't drop essential column NPX")]
    [InlineData("""{"type": "RenameColumn", "data": {"from": "Nope", "to": "X"}}""", "Can't rename column Nope, it was not found in column set")]
    [InlineData("""{"type": "Reorder", "data": {}}""", "Could not convert Reorder to OperationType")]
    public void InvalidConfigurations_EndInTheirMessage(string operation, string message)
    {
        var input = WriteNpxParquet();
        // In a $$ raw string single braces stay literal, and only {{operation}} is interpolated.
        var config = $$"""{"version": 1, "operations": [{{operation}}]}""";

        var error = Assert.ThrowsAny<ExploreException>(() => Transform(input, config, "never.csv"));
        Assert.Equal(message, error.Message);
        // The test also requires that a failed transform creates no output file.
        Assert.False(File.Exists(Path.Join(_dir.FullName, "never.csv")));
    }
}
