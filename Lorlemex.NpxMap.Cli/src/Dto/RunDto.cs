/*
 * Describes one run folder for the runs and project verbs and converts it into a RunDefinition,
 * passing the path and library id through unchanged and casting each run unit through RunUnitDto's
 * explicit operator.
 */
using System.Collections.Generic;
using System.Linq;
using Json.Schema.Generation;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli.Dto;

public class RunDto
{
    [Description("Path to the run folder, can be an absolute or relative to the json input file")]
    [Required]
    public required string Path { get; set; }

    [Description("ID of the Illumina library used in the run, validated against ID found in run metadata")]
    public string? IlluminaLibraryId { get; set; }

    [Description("The run units in the run to be processed")]
    [Required]
    public required List<RunUnitDto> RunUnits { get; set; }

    public static explicit operator RunDefinition(RunDto dto)
    {
        return new RunDefinition(dto.Path, dto.IlluminaLibraryId, dto.RunUnits.Select(x => (RunUnitDefinition)x).ToList());
    }
}
