/*
 * Builds a mapping transform operation from a file path, an optional mapping column and an
 * optional default value, resolving relative paths against the export configuration.
 */
using System.Text.Json.Serialization;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Exports;

public record MappingDto(string File, string? MappingColumn, string? DefaultValue) : IOperationData
{
    public ITransformOperation Into(ExportConfigurationDto config)
    {
        return new MappingOperation(
            new FileInfo(ResolveFile(config)), 
            MappingColumn is null ? null : new ColumnName(MappingColumn),
            DefaultValue is null ? null : new CellValue(DefaultValue));
    }
    
    /// <summary>
    /// Absolute paths are returned unchanged; relative ones are resolved using the configuration's
    /// full path.
    /// </summary>
    public string ResolveFile(ExportConfigurationDto config)
    {
        if (!File.IsPathRelative()) {
            return File;
        }
        return File.ResolveRelativePath(config.Path.FullName);
    }
}
