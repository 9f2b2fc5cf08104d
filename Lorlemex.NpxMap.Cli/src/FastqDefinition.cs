/*
 * Loads a FASTQ input description from a JSON file into a definition object and turns its run
 * fields into run metadata. ParseFromJsonFile reads the text, deserializes a DTO and converts it
 * using the JSON file's directory.
 */
using System.Text.Json;
using Lorlemex.NpxMap.Cli.Dto;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.PreProcessing;
using Lorlemex.NpxMap.Utils.PreProcessing;

namespace Lorlemex.NpxMap.Cli;

public class FastqDefinition
{
    public required FastqInputType InputType { get; set; }
    public required ProductType ProductType { get; set; }
    public required string InstrumentId { get; set; }
    public required InstrumentType InstrumentType { get; set; }
    public required string ExperimentName { get; set; }
    public List<FileInfo> FastqFiles { get; set; } = new List<FileInfo>();
    public required RunIdentifier UniqueRunIdentifier { get; set; }
    
    public static FastqDefinition ParseFromJsonFile(FileInfo file, JsonSerializerOptions options)
    {
        try
        {
            var fileText = File.ReadAllText(file.FullName);
        
            var fastqDto =
                JsonSerializer.Deserialize<FastqDto>(fileText, options)
                ?? throw new ExploreException($"Could not parse fastq json input [{fileText}]");
            
            // Convert receives the directory holding the JSON file, or an empty string when
            // FileInfo reports no directory.
            return fastqDto.Convert(file.Directory?.FullName ?? "");
        }
        catch (Exception e)
        {
            // This also catches the ExploreException thrown for a null deserialization result, so
            // callers only see ExploreValidationException with the cause as inner exception.
            throw new ExploreValidationException(
                "Input json format is not correct or could not be parsed", e);
        }
    }

    /// <summary>
    /// Only the run identifier, instrument and experiment fields are copied; InputType, ProductType
    /// and FastqFiles are left out.
    /// </summary>
    public RunMetadataDto ToRunMetadataDto()
    {
        return new RunMetadataDto()
        {
            RunIdentifier = UniqueRunIdentifier,
            InstrumentId = InstrumentId,
            InstrumentType = InstrumentType,
            ExperimentName = ExperimentName,
        };
    }
}
