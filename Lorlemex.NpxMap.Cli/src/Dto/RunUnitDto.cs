/*
 * Describes one run unit within a run and converts it into a RunUnitDefinition through an explicit
 * cast that wraps the plate id and library number in their value types and parses the index plate
 * name.
 */
using Json.Schema.Generation;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli.Dto;

public class RunUnitDto
{
    [Description("The plate layout belonging to this run unit, must be a plateId of a plate layout present in the plateLayouts section")]
    [Required]
    [MinLength(1)]
    [MaxLength(256)]
    public required string PlateLayout { get; set; }

    [Description("The library number of this run unit. The same as lane number for Illumina instruments")]
    [Required]
    [Minimum(1)]
    public required int LibraryNumber { get; set; }

    /// <summary>
    /// The schema pattern allows exactly one of the characters 1, 2, 3, 4, A or B.
    /// </summary>
    [Description("The index plate of the run unit")]
    [Required]
    [MinLength(1), MaxLength(1)]
    [Pattern("^[1234AB]$")]
    public required string IndexPlate { get; set; }

    [Description("Supposed panel of the run unit")]
    public Panel? Panel { get; set; }

    [Description("Supposed block of the run unit, alias for panel. Will take precedence over panel")]
    public Panel? Block { get; set; }

    /// <summary>
    /// Left out, the unit is included only as the first one of its plate layout and block.
    /// </summary>
    [Description("Whether the run unit should be imported as included. Default is true for the first specified run unit for each plateLayout-block pair, false otherwise")]
    [Default(true)]
    public bool? Included { get; set; }

    /// <summary>
    /// Block wins over Panel when both are set, and Panel is used when Block is null. Included is
    /// passed on as given, null included, so the first-per-pair default is not worked out in this
    /// cast.
    /// </summary>
    public static explicit operator RunUnitDefinition(RunUnitDto dto)
    {
        return new RunUnitDefinition
        {
            PlateLayout = new PlateId(dto.PlateLayout),
            LibraryNumber = new LibraryNumber(dto.LibraryNumber),
            IndexPlate = dto.IndexPlate.ParseIndexPlateName(),
            Panel = dto.Block ?? dto.Panel,
            Included = dto.Included,
        };
    }
}
