/*
 * Builds a version-2 run metadata DTO for a set of generated count files, choosing the library and
 * run-unit layout from the product type of the first count file. For Explore3072 there is one
 * library per distinct DarId, and each run unit points at its DarId's library. ExploreHT and
 * Reveal share a single library numbered 1 and differ only in sample index version and in how the
 * assay library is named. The remaining fields are fixed placeholder values, with fresh GUIDs on
 * every construction.
 */
using System.Text.Json;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli;

public class GenRunMetadata
{
    public RunMetadataV2Dto RunMetadataV2 { get; }

    public GenRunMetadata(List<CountFile> countFiles, string flowcellId)
    {
        // First() throws on an empty list, and only the first file's product type is read; the
        // other files are not checked against it.
        var firstPlateProductType = countFiles.First().PlateLayout.ProductType;
        var distinctDarIds = countFiles.Select(c => c.Lot.DarId).Distinct().ToList();

        // Product types other than the three handled ones throw ArgumentException, in both this
        // switch and the next one.
        var libraryMetadata = firstPlateProductType switch
        {
            ProductType.Explore3072 => CreateExplore3072LibraryMetadata(distinctDarIds),
            ProductType.ExploreHT => CreateExploreHTAndRevealLibraryMetadata(),
            ProductType.Reveal => CreateExploreHTAndRevealLibraryMetadata(),
            _ => throw new ArgumentException($"Could not create LibraryMetadataV2 from product type {firstPlateProductType}")
        };
        var runUnits = firstPlateProductType switch
        {
            ProductType.Explore3072 => CreateExplore3072RunUnitMetadata(countFiles, distinctDarIds),
            ProductType.ExploreHT => CreateExploreHTRunUnitMetadata(countFiles),
            ProductType.Reveal => CreateRevealRunUnitMetadata(countFiles),
            _ => throw new ArgumentException($"Could not create RunUnitMetadataV2 from product type {firstPlateProductType}")
        };
        // new DateTime() is the type's default value, so the timestamps are fixed 12- and 17-hour
        // offsets from it and come out the same on every run.
        RunMetadataV2 = new RunMetadataV2Dto
        {
            Version = 2,
            Id = Guid.NewGuid(),
            ExperimentName = "TestExperimentName",
            InstrumentId = "A1337",
            InstrumentType = "NovaSeq 6000",
            InstrumentRunNumber = 1337,
            FlowcellId = flowcellId,
            FlowcellType = "S4",
            FlowcellSide = "A",
            SequencingStartTimestamp = new DateTime().AddHours(12).ToIso8601String(),
            SequencingEndTimestamp = new DateTime().AddHours(12).ToIso8601String(),
            PreProcessingRunTimestamp = new DateTime().AddHours(17).ToIso8601String(),
            PreProcessingVersion = "4.0.0",
            SequencingRecipeName = "generated_testData",
            Libraries = libraryMetadata,
            RunUnits = runUnits
        };
    }

    /// <summary>
    /// Numbers libraries 1 to n, one per distinct DarId, so LibraryNumber lines up with a DarId's
    /// position in the list plus one.
    /// </summary>
    private static List<LibraryMetadataV2Dto> CreateExplore3072LibraryMetadata(List<DarId> distinctDarIds)
    {
        var result = new List<LibraryMetadataV2Dto>();
        foreach (var i in Enumerable.Range(1, distinctDarIds.Count))
        {
            result.Add(new LibraryMetadataV2Dto
                { LibraryNumber = i, Reads = 1337, ReadsPf = 1337, PercentReadsPf = 13.37, PercentPhix = 0 });
        }
        return result;
    }

    /// <summary>
    /// A single library numbered 1, which matches the constant LibraryNumber = 1 in the ExploreHT
    /// and Reveal run units.
    /// </summary>
    private static List<LibraryMetadataV2Dto> CreateExploreHTAndRevealLibraryMetadata()
    {
        return
        [
            new LibraryMetadataV2Dto
                { LibraryNumber = 1, Reads = 1337, ReadsPf = 1337, PercentReadsPf = 13.37, PercentPhix = 0 }
        ];
    }

    /// <summary>
    /// One run unit per count file, in input order.
    /// </summary>
    private static List<RunUnitMetadataV2Dto> CreateExplore3072RunUnitMetadata(List<CountFile> countFiles,
        List<DarId> distinctDarIds)
    {
        return countFiles.Select(c =>
            new RunUnitMetadataV2Dto
            {
                Id = Guid.NewGuid(),
                CountsFileName = c.FileName,
                LibraryNumber = distinctDarIds.IndexOf(c.Lot.DarId) + 1,
                IndexPlate = c.PlateLayout.IndexPlate.ToShortName(),
                SampleIndexVersion = 1,
                EstimatedAssayLibrary = c.Lot.Panel.ToString(),
                MatchedCounts = 1337
            }).ToList();
    }

    /// <summary>
    /// Uses sample index version 2 and names the assay library by the lot's block name rather than
    /// its panel.
    /// </summary>
    private static List<RunUnitMetadataV2Dto> CreateExploreHTRunUnitMetadata(List<CountFile> countFiles)
    {
        return countFiles.Select(c =>
            new RunUnitMetadataV2Dto
            {
                Id = Guid.NewGuid(),
                CountsFileName = c.FileName,
                LibraryNumber = 1,
                IndexPlate = c.PlateLayout.IndexPlate.ToShortName(),
                SampleIndexVersion = 2,
                EstimatedAssayLibrary = c.Lot.BlockName(),
                MatchedCounts = 1337
            }).ToList();
    }

    /// <summary>
    /// The same as the ExploreHT run units except that the sample index version is 3.
    /// </summary>
    private static List<RunUnitMetadataV2Dto> CreateRevealRunUnitMetadata(List<CountFile> countFiles)
    {
        return countFiles.Select(c =>
            new RunUnitMetadataV2Dto
            {
                Id = Guid.NewGuid(),
                CountsFileName = c.FileName,
                LibraryNumber = 1,
                IndexPlate = c.PlateLayout.IndexPlate.ToShortName(),
                SampleIndexVersion = 3,
                EstimatedAssayLibrary = c.Lot.BlockName(),
                MatchedCounts = 1337
            }).ToList();
    }
}
