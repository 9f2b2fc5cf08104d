/*
 * Loads an export configuration from JSON text or a file, checks its version before anything else,
 * then deserializes the whole object and, in a second pass, turns each operation's raw JSON into a
 * typed operation chosen by its type tag. Convert then maps the DTO into an ExportConfiguration,
 * handing itself to each typed operation so it can read the other settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Json.More;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Exports;

public class ExportConfigurationDto
{
    public const int CurrentVersion = 1;

    /// <summary>
    /// Filled only by Parse(string), in the same order as Operations; a DTO created any other way
    /// keeps this empty, so Convert and GetOperations then see no operations.
    /// </summary>
    private List<IOperationData> _parsedOperations = [];

    public required int Version { get; set; }

    public TransformFileType FileType { get; set; }

    public List<OperationDto> Operations { get; set; } = [];

    public List<string> ExportedColumns { get; set; } = [];

    public string Delimiter { get; set; } = ";";

    public string NullString { get; set; } = "";

    public List<string> ForceQuoteColumns { get; set; } = [];

    /// <summary>
    /// Defaults to the process's working directory; only the FileInfo overload of Parse replaces it
    /// with the config file's folder.
    /// </summary>
    public DirectoryInfo Path = new(Directory.GetCurrentDirectory());

    public static ExportConfigurationDto Parse(FileInfo file)
    {
        var configDto = Parse(File.ReadAllText(file.FullName));
        // A file with no parent directory raises an error instead of keeping the working-directory
        // default.
        configDto.Path = file.Directory
            ?? throw new ExploreException($"Unable to retrieve parent of config file {file.FullName}");
        return configDto;
    }

    public static ExportConfigurationDto Parse(string json)
    {
        // Runs on the raw text first, so a missing or wrong version is reported before any schema
        // errors from full deserialization.
        ParseAndValidateVersion(json);
        var options = Serializer.DefaultOptions(false);

        var configDto = JsonSerializer.Deserialize<ExportConfigurationDto>(json, options)
                        ?? throw new ExploreException("Unable to parse export config file");

        // AddRange enumerates immediately, so an unknown type or a null payload throws here during
        // Parse, not later in Convert.
        configDto._parsedOperations.AddRange(configDto.Operations.Select(x =>
        {
            return x.Type switch
            {
                OperationType.DropColumn => Parse<DropColumnDto>(x.Data, options),
                OperationType.Filters => Parse<FiltersDto>(x.Data, options),
                OperationType.Mapping => Parse<MappingDto>(x.Data, options),
                OperationType.RenameColumn => Parse<RenameColumnDto>(x.Data, options),
                OperationType.Rounding => Parse<RoundingDto>(x.Data, options),
                OperationType.Sort => Parse<SortDto>(x.Data, options),
                OperationType.StaticColumn => Parse<StaticColumnDto>(x.Data, options),
                OperationType.Unpivot => Parse<UnpivotDto>(x.Data, options),
                _ => throw new ExploreValidationException($"Unknown Operation Type {x.Type}"),
            };
        }));

        return configDto;
    }

    private static void ParseAndValidateVersion(string json)
    {
        var document = JsonDocument.Parse(json);
        var root = document.RootElement;

        // The lookup uses the exact, case-sensitive name "version" and does not use the serializer
        // options applied later.
        if (!root.TryGetProperty("version", out var versionElement))
        {
            throw new ExploreValidationException("Unable to parse version field from configuration");
        }

        var version = versionElement.GetInt32();
        // For example, a config with version 2 fails here, because only CurrentVersion 1 is
        // accepted.
        if (version != CurrentVersion)
        {
            throw new ExploreValidationException(
                $"Version specified in configuration is not the same as the supported version: {version} != {CurrentVersion}.\n" +
                $"Please update the version to {CurrentVersion} and see the README for details on potential changes in the JSON schema");
        }
    }

    public ExportConfiguration Convert()
    {
        var config = new ExportConfiguration
        {
            Operations = [.. _parsedOperations.Select(x => x.Into(this))],
            ExportedColumns = [.. ExportedColumns.Select(x => new ColumnName(x))],
            FileType = FileType,
            Delimiter = new Delimiter(Delimiter),
            NullString = new NullString(NullString),
            ForceQuoteColumns = [.. ForceQuoteColumns.Select(x => new ColumnName(x))]
        };
        return config;
    }

    public IEnumerable<T> GetOperations<T>() where T : IOperationData
    {
        // Returns the typed operations of type T in configuration order, for example every SortDto
        // entry.
        return _parsedOperations.OfType<T>();
    }

    private static IOperationData Parse<T>(JsonNode node, JsonSerializerOptions options)
        where T : IOperationData
    {
        // Serializes the stored node back to text and deserializes it as T with the same options
        // as the outer document; a null result throws.
        var deserializedOption = JsonSerializer.Deserialize<T>(
            node.AsJsonString(),
            options: options);
        if (deserializedOption is null)
        {
            throw new ExploreValidationException($"");
        }
        return deserializedOption;
    }
}
