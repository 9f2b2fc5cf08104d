/*
 * Converts raw well rows, all of them optional strings, into typed wells through the explicit
 * operator on WellRecord. The operator requires the well index and sample type, and it leaves a
 * blank project name or matrix as null.
 */
using CsvHelper.Configuration.Attributes;

namespace Lorlemex.NpxMap.Common;

public class Well
{
    public WellIndex WellIndex { get; init; }
    public SampleId SampleId { get; init; }
    public SampleType SampleType { get; init; }
    public ProjectName? ProjectName { get; init; }
    public SampleMatrix? SampleMatrix { get; init; }
}

internal class WellRecord
{
    public string? WellIndex { get; init; }
    public string? SampleId { get; init; }
    public string? SampleType { get; init; }
    public string? ProjectName { get; init; }
    public string? SampleMatrix { get; init; }

    public static explicit operator Well(WellRecord record)
    {
        // Initializers run in order, so a missing WellIndex throws ArgumentNullException before
        // sample id parsing starts. A missing SampleType throws before the sample type is parsed.
        var well = new Well
        {
            WellIndex = new WellIndex(record.WellIndex ?? throw new ArgumentNullException(nameof(record.WellIndex))),

            SampleId = Parsers.ParseSampleId(record.SampleId,
                record.SampleType ?? throw new ArgumentNullException(nameof(record.SampleType)),
                record.WellIndex ?? throw new ArgumentNullException(nameof(record.WellIndex))),

            SampleType = (record.SampleType ?? throw new ArgumentNullException(nameof(record.SampleType))).ParseSampleType(),

            ProjectName = string.IsNullOrWhiteSpace(record.ProjectName) ? null : new ProjectName(record.ProjectName),

            SampleMatrix = string.IsNullOrWhiteSpace(record.SampleMatrix) ? null : new SampleMatrix(record.SampleMatrix)
        };

        return well;
    }
}
