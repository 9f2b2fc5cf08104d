/*
 * Loads an exported NPX file into a DuckDB connection, applies a JSON-described list of
 * transformations to it and writes the result to a new file, optionally with a SHA256 checksum
 * file beside it. The order of steps matters. Options are checked first. The file's columns are
 * then read so the configuration can be validated before any data is loaded. Only after that is
 * the input copied into a "result" table, transformed operation by operation and exported with
 * source metadata attached.
 */
using CliFx;
using CliFx.Attributes;
using CliFx.Exceptions;
using CliFx.Infrastructure;
using DuckDB.NET.Data;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Common.Logging;
using Lorlemex.NpxMap.Exports;

namespace Lorlemex.NpxMap.Cli;

[Command("transform",
    Description = "Applies transformations on an exported NPX file given a set of configurations.")]
public class TransformCommand : ICommand
{
    [CommandOption("input",
        'i',
        IsRequired = true,
        Description = "The input NPX file to perform transformations on.")]
    public required FileInfo Input { get; init; }

    [CommandOption("output",
        'o',
        IsRequired = true,
        Description = "The name of the transformed output file.")]
    public required FileInfo Output { get; init; }

    [CommandOption("config",
        'c',
        IsRequired = true,
        Description = "The path to the json config file describing the transformations to be done.")]
    public required FileInfo Config { get; init; }

    [CommandOption("log",
        IsRequired = false,
        Description = "The path to (an optional) log of the corresponding SQL commands that were executed.")]
    public FileInfo? LogFile { get; init; }

    [CommandOption("database-mode",
        IsRequired = false,
        Description = "The kind of database to perform intermediary operations with, helpful in debugging.")]
    public DatabaseMode Mode { get; init; } = DatabaseMode.Memory;

    /// <summary>
    /// Null is passed through to CreateConnection unchanged; zero or negative values are rejected
    /// in ValidateOptions.
    /// </summary>
    [CommandOption("memory-limit",
        IsRequired = false,
        Description =
            "The memory limit in MB the program should adhere to. Will default to 80% of the available system memory if not set.")]
    public int? MemoryLimit { get; init; }

    [CommandOption("overwrite",
        IsRequired = false,
        Description = "Whether to overwrite output file if it already exists.")]
    public bool Overwrite { get; init; }

    [CommandOption("checksum",
        IsRequired = false,
        Description =
            "Whether to generate a checksum.txt file containing the SHA256 sum of the result file.")]
    public bool Checksum { get; init; }

    /// <summary>
    /// When set, the validation context gets an empty set of required columns instead of its
    /// default.
    /// </summary>
    [CommandOption("unsafe-mode",
        IsRequired = false,
        Description = "Whether to skip validation of required columns in original dataset")]
    public bool UnsafeMode { get; init; }

    private readonly ILogger<TransformCommand> _logger;

    public TransformCommand(ILogger<TransformCommand> logger)
    {
        _logger = logger;
    }

    public ValueTask ExecuteAsync(IConsole console)
    {
        // Runs before the config is parsed or a connection is opened, so an existing output
        // without --overwrite fails without doing any work.
        ValidateOptions();
        var config = ExportConfigurationDto.Parse(Config).Convert();

        // Declared outside the inner block, so it is disposed after the SQL command and logger
        // that use it.
        using var connection = Mode.CreateConnection(MemoryLimit, _logger);
        connection.Open();

        {
            // The braces scope this logger factory and the command so both are disposed before the
            // connection.
            using var sqlLogger = CreateSqlLoggerFactory();
            using var command = new TransformDBCommand(connection, sqlLogger.CreateLogger("NPX Map CLI Transform SQL"));

            //Setup validation context based on original data
            var columns = ParseColumnList(command, Input);
            var context = UnsafeMode
                ? new ValidationContext(columns, []) //Unsafe mode, no columns are required
                : new ValidationContext(columns);

            //Validate configuration before performing any work
            config.Validate(context, _logger);

            //Parse out metadata from original file (if parquet), which we add to the result
            var metadata = Input.Extension == ".parquet" ? ParseMetadata(command, Input) : [];
            // Setting by key replaces any OriginalFileName or TransformedWith value the source
            // file's metadata already holds.
            metadata["OriginalFileName"] = Input.FullName;
            metadata["TransformedWith"] = SoftwareInformation.Current.ToString();

            //Load data into database table
            var table = new TableName("result");
            // Loading happens only after config validation, so an invalid configuration never
            // triggers the copy of the input data.
            command.CreateTableFromFile(Input, table, _logger);

            //Apply transformations
            foreach (var operation in config.Operations)
            {
                // Operations run in config order against the same table, so each one sees the
                // changes made by the ones before it.
                operation.Apply(command, table, _logger);
            }

            //Write final result to output
            var exportCommand = config.GetFormatCommand(metadata);
            exportCommand.Export(command, Output, table);
            _logger.LogInformation("Exported result to {Output}", Output.FullName);

            if (Checksum)
            {
                // Runs after Export, so the hash covers the finished output file.
                WriteChecksumFile();
            }
        }

        // All work is synchronous; default is an already completed ValueTask.
        return default;
    }

    private void ValidateOptions()
    {
        if (Output.Exists && !Overwrite)
        {
            throw new CommandException($"File {Output} already exists, aborting ...");
        }

        // The pattern is false for null, so an unset limit passes, while values such as 0 or -512
        // throw.
        if (MemoryLimit is <= 0)
        {
            throw new CommandException($"Memory limit must be greater than zero, found: {MemoryLimit.Value}");
        }
    }

    private ILoggerFactory CreateSqlLoggerFactory()
    {
        var builder = new LoggerFactoryBuilder();

        if (LogFile != null)
        {
            // Removes an existing log so entries from earlier runs are not mixed with this one.
            File.Delete(LogFile.FullName);
            // The template writes only the message text and a newline, and the Debug level lets
            // debug-level SQL entries through.
            return builder.AddLoggingToFile(LogFile.FullName, "{Message:lj}{NewLine}")
                .LogLevel(LogLevel.Debug)
                .Build();
        }

        return builder.AddLoggingToConsole().LogLevel().Build();
    }

    private HashSet<ColumnName> ParseColumnList(DuckDBCommand command, FileInfo input)
    {
        var columns = command.ParseColumnHeaders(input);
        // An empty set would leave validation with nothing to check, so it is treated as an
        // unreadable input.
        if (columns.Count == 0)
        {
            throw new CommandException("Unable to parse any columns from input: " + input.FullName);
        }

        _logger.LogDebug("Parsed the following columns from {Input}: {Columns}", input.FullName, columns);
        return columns;
    }

    /// <summary>
    /// Any exception is caught and logged, and empty metadata is returned. The export then carries
    /// only the keys ExecuteAsync adds.
    /// </summary>
    private ParquetMetadata ParseMetadata(DuckDBCommand command, FileInfo input)
    {
        try
        {
            return command.ParseMetadata(input);
        }
        catch (Exception)
        {
            _logger.LogWarning(
                "Failed to parse metadata fields from {Input}. This data will be missing in the final parquet file.",
                input.FullName);
        }

        return new ParquetMetadata();
    }

    private void WriteChecksumFile()
    {
        // Directory is null when Output has no parent, such as a root path.
        if (Output.Directory == null) throw new CommandException($"Unable to get parent directory of {Output}");

        const string checksumFileName = "checksum.txt";
        // The checksum file sits beside the output with a fixed name, so any earlier checksum.txt
        // there is replaced.
        var file = Path.Combine(Output.Directory.FullName, checksumFileName);

        File.WriteAllText(file, Output.ComputeSha256Hash());
        _logger.LogInformation("Create checksum file {File}", file);
    }
}
