/*
 * Names one plate layout file and its plate id in the JSON input, and casts to a
 * PlateLayoutDefinition that takes the path as given and wraps the id in PlateId.
 */
using Json.Schema.Generation;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli.Dto;

public class PlateLayoutDto
{
    [Description("Path to the plate layout file, can be an absolute or relative to the json input file")]
    [Required]
    public required string Path { get; set; }

    [Description("The identifier of the plate in generated NPX file")]
    [Required]
    [MinLength(1)]
    [MaxLength(256)]
    public required string PlateId { get; set; }

    public static explicit operator PlateLayoutDefinition(PlateLayoutDto dto)
    {
        return new PlateLayoutDefinition(dto.Path, new PlateId(dto.PlateId));
    }
}
