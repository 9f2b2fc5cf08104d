/*
 * Builds System.Text.Json options with camelCase property names, optional indentation and enum
 * converters for five QC and preprocessing enums. It then passes the options through the
 * AddConverters extension.
 */
using System.Text.Json;
using Lorlemex.NpxMap.Cli.Dto;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.PreProcessing;
using Lorlemex.NpxMap.QC;

namespace Lorlemex.NpxMap.Cli;

public class JsonConverters
{
    /// <summary>
    /// A new options instance is returned on every call, so a caller can change it without
    /// affecting other callers.
    /// </summary>
    public static JsonSerializerOptions CreateOptions(bool indented = false) =>
        new JsonSerializerOptions
        {
            PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
            WriteIndented = indented,
            Converters =
            {
                new EnumConverter<BlockQCStatus>(),
                new EnumConverter<Common.InstrumentType>(),
                new EnumConverter<FastqInputType>(),
                new EnumConverter<GenerationMode>(),
                new EnumConverter<SystematicEffects>(),
            }
        }.AddConverters();
}
