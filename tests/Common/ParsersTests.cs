/*
 * Checks the parsers against files written on the fly: plate layout CSVs built from a 96-well
 * template and edited per case, and run folders holding a run_metadata.json in one of five
 * formats, each read both as a folder and as a zip. WriteLayout and the metadata data sets supply
 * the inputs. Each theory row pairs an input with the status, exception type or resolved values
 * the parser must give. Every case writes into the test's own temporary directory and reuses the
 * same file names, which works because xUnit gives each case a fresh instance.
 */
using System.IO.Compression;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Tests.Common;

/// <summary>
/// The parsers' rules on plate layout files and run folders (run_metadata.json versions 1-5).
/// </summary>
public class ParsersTests : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("npx-parsers-").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    /// <summary>
    /// Maps a 1-based well number to a row letter and a column, twelve wells per row: 1 gives A1,
    /// 12 gives A12, 13 gives B1, 48 gives D12 and 96 gives H12.
    /// </summary>
    private static string WellId(int i) => $"{(char)('A' + (i - 1) / 12)}{(i - 1) % 12 + 1}";

    /// <summary>
    /// A 96-well layout: well 12 a negative control, wells 24 and 36 plate controls, well 48 empty
    /// without a sample id, the rest samples. <paramref name="change"/> edits the rows.
    /// </summary>
    private string WriteLayout(Func<List<string>, IEnumerable<string>>? change = null, string header = "well_id;sample_id;sample_type")
    {
        var rows = Enumerable.Range(1, 96).Select(i => i switch
        {
            12 => $"{WellId(i)};NC1;NEGATIVE_CONTROL",
            24 or 36 => $"{WellId(i)};PC{i};PLATE_CONTROL",
            48 => $"{WellId(i)};;EMPTY",
            _ => $"{WellId(i)};S{i};SAMPLE",
        }).ToList();
        var file = Path.Combine(_dir, "plate7.csv");
        // The header is always written first, and change, when given, replaces the 96 rows, so it
        // can drop, duplicate or rewrite them. The file is always plate7.csv, which gives the
        // plate id.
        File.WriteAllLines(file, [header, .. change?.Invoke(rows) ?? rows]);
        return file;
    }

    [Fact]
    public void PlateLayoutIsParsedAndNamedAfterItsFile()
    {
        var result = Parsers.ParsePlateLayout(WriteLayout());

        Assert.Equal(PlateLayoutStatus.None, result.Status);
        // The plate id is the file name without its extension.
        Assert.Equal(new PlateId("plate7"), result.PlateLayout.PlateId);
        Assert.Equal(96, result.PlateLayout.Wells.Count);
        // 92 is 96 wells less the negative control, the two plate controls and the empty well,
        // which equals the number of SAMPLE rows.
        Assert.Equal(92, result.PlateLayout.SampleIds.Count());
        var empty = result.PlateLayout.Wells.Single(x => x.WellIndex.Value == 48);
        Assert.Equal(SampleType.Empty, empty.SampleType);
        // The empty well's blank sample id is filled with one that starts with EMPTY and its well
        // id, D12 for well 48.
        Assert.StartsWith("EMPTY-D12-", empty.SampleId.Value);
    }

    [Fact]
    public void PlateLayoutWithTooFewControlsIsReturnedWithThatStatus()
    {
        // Turning PC24 into a sample leaves one plate control. The parser returns the layout with
        // a TooFewControls status instead of throwing.
        var file = WriteLayout(rows => rows.Select(r => r.Replace("PC24;PLATE_CONTROL", "PC24;SAMPLE")));
        Assert.Equal(PlateLayoutStatus.TooFewControls, Parsers.ParsePlateLayout(file).Status);
    }

    /// <summary>
    /// Each row gives a message fragment, an edit of the template rows or null for none, and the
    /// header. For example, taking 95 rows drops H12, replacing ;S2; with ;S1; makes A2 reuse S1,
    /// rewriting A2 as A1 repeats a well, and Z3 is refused as a well id.
    /// </summary>
    public static TheoryData<string, Func<List<string>, IEnumerable<string>>?, string> InvalidLayouts => new()
    {
        { "must consist of 96 wells", rows => rows.Take(95), "well_id;sample_id;sample_type" },
        { "duplicate sample ids", rows => rows.Select(r => r.Replace(";S2;", ";S1;")), "well_id;sample_id;sample_type" },
        { "duplicate well indices", rows => rows.Select(r => r.StartsWith("A2;") ? r.Replace("A2;", "A1;") : r), "well_id;sample_id;sample_type" },
        { "does not have a valid header", null, "well;sample_id;sample_type" },
        { "Unable to parse SampleType", rows => rows.Select(r => r.Replace("S5;SAMPLE", "S5;BLANK")), "well_id;sample_id;sample_type" },
        { "Invalid format for well id", rows => rows.Select(r => r.StartsWith("A3;") ? r.Replace("A3;", "Z3;") : r), "well_id;sample_id;sample_type" },
    };

    [Theory]
    [MemberData(nameof(InvalidLayouts))]
    public void InvalidPlateLayoutThrowsPlateLayoutException(string message, Func<List<string>, IEnumerable<string>>? change, string header)
    {
        var error = Assert.Throws<PlateLayoutException>(() => Parsers.ParsePlateLayout(WriteLayout(change, header)));
        Assert.Contains(message, error.Message);
    }

    /// <summary>
    /// The run unit id is fixed so each case can compare the parsed id, while the run id is a new
    /// Guid in every data set.
    /// </summary>
    private const string RunUnitId = "0a4b5f4e-58e5-4a52-9c39-1e0c3c2f2d11";

    private const string Timestamps =
        "\"sequencingStartTimestamp\": \"2024-05-01T08:00:00Z\", \"sequencingEndTimestamp\": \"2024-05-02T08:00:00Z\", \"preProcessingRunTimestamp\": \"2024-05-03T08:00:00Z\"";

    /// <summary>
    /// One run unit per version: counts file, index plate and estimated panel, and the product and
    /// instrument they resolve to.
    /// </summary>
    public static TheoryData<string, ProductType, IndexPlateName, string, InstrumentType> RunMetadataVersions => new()
    {
        {
            $$"""
            { "id": "{{Guid.NewGuid()}}", "instrumentId": "NB1", "flowcellId": "FC0001", "flowcellType": "S4", "flowcellSide": "A",
              "instrumentType": "NextSeq 500/550", "experimentName": "Exp", "appVersion": "1.0",
              "runDate": "2024-05-01", "runStartTimestamp": "2024-05-01", "runEndTimestamp": "2024-05-02", "appRunDate": "2024-05-03T08:00:00Z",
              "panels": [ { "id": "{{RunUnitId}}", "estimatedPanelType": "Inflammation", "panelNumber": 1, "reservoirStartSampleNumber": 97, "reservoirEndSampleNumber": 192,
                            "sampleIndexVersion": 1, "countsFileName": "counts_1.csv", "reads": 100, "readsPf": 90 } ] }
            """,
            ProductType.Explore3072, IndexPlateName.IndexPlate2, "Inflammation", InstrumentType.NextSeq550
        },
        {
            $$"""
            { "version": 2, "id": "{{Guid.NewGuid()}}", "instrumentId": "NB1", "flowcellId": "FC0002", "instrumentType": "NovaSeq 6000",
              "experimentName": "Exp", {{Timestamps}},
              "libraries": [ { "libraryNumber": 2, "reads": 100, "readsPf": 90 } ],
              "runUnits": [ { "id": "{{RunUnitId}}", "countsFileName": "counts_1.csv", "libraryNumber": 2, "indexPlate": "A",
                              "sampleIndexVersion": 2, "estimatedAssayLibrary": "Block_3" } ] }
            """,
            ProductType.ExploreHT, IndexPlateName.IndexPlateA, "Block_3", InstrumentType.NovaSeq6000
        },
        {
            $$"""
            { "version": 3, "id": "{{Guid.NewGuid()}}", "instrumentId": "NB1", "flowcellId": "FC0003", "instrumentType": "NovaSeqXPlus",
              "experimentName": "Exp", {{Timestamps}},
              "libraries": [ { "libraryNumber": 1, "reads": 100, "readsPf": 90 } ],
              "runUnits": [ { "id": "{{RunUnitId}}", "countsFileName": "counts_1.csv", "libraryNumber": 1, "indexPlate": "B",
                              "sampleIndexVersion": 3, "estimatedAssayLibrary": "Reveal" } ] }
            """,
            ProductType.Reveal, IndexPlateName.IndexPlateB, "Reveal", InstrumentType.NovaSeqXPlus
        },
        {
            $$"""
            { "version": 4, "id": "{{Guid.NewGuid()}}", "instrumentId": "NB1", "flowcellId": "FC0004", "instrumentType": "T7",
              "experimentName": "Exp", {{Timestamps}}, "annotations": { "args": "-x" },
              "libraries": [ { "libraryNumber": 1, "reads": 100, "readsPf": 90, "preProcessingMethod": 3 } ],
              "runUnits": [ { "id": "{{RunUnitId}}", "countsFileName": "counts_1.csv", "libraryNumber": 1, "indexPlate": "B",
                              "sampleIndexVersion": 5 } ] }
            """,
            ProductType.ExploreHT, IndexPlateName.IndexPlateB, "NA", InstrumentType.DNBSEQT7
        },
        {
            $$"""
            { "version": 5, "id": "{{Guid.NewGuid()}}", "runIdentifier": "RUN-0005", "instrumentId": "AV1", "instrumentType": "AVITI",
              "experimentName": "Exp", "preProcessingDataFormat": "Fastq", "preProcessingMethod": 1, "reads": 100,
              "preProcessingRunTimestamp": "2024-05-03T08:00:00Z",
              "runUnits": [ { "id": "{{RunUnitId}}", "countsFileName": "counts_1.csv", "indexPlateName": "4", "indexListVersion": 1,
                              "includedDueToExpansion": false, "matchedCounts": 10, "detectedAssayLibrary": "Oncology_II" } ] }
            """,
            ProductType.Explore3072, IndexPlateName.IndexPlate4, "Oncology_II", InstrumentType.AVITI
        },
    };

    [Theory]
    [MemberData(nameof(RunMetadataVersions))]
    public void RunFolderAndZippedRunFolderReadEveryRunMetadataVersion(string json, ProductType product, IndexPlateName indexPlate, string estimatedPanel, InstrumentType instrument)
    {
        // Every file is empty; the counts file exists only so that CountsFileExists is true.
        var folder = Directory.CreateDirectory(Path.Combine(_dir, "run")).FullName;
        File.WriteAllText(Path.Combine(folder, "run_metadata.json"), json);
        File.WriteAllText(Path.Combine(folder, "counts_1.csv"), "");
        File.WriteAllText(Path.Combine(folder, "matched_counts_1_sample_097_192.csv"), ""); // version 1 names its counts files
        var zip = Path.Combine(_dir, "run.zip");
        // The zip keeps the run folder as its top directory, so the zipped parser has to find
        // run_metadata.json below the archive root.
        ZipFile.CreateFromDirectory(folder, zip, CompressionLevel.Fastest, includeBaseDirectory: true);

        // Both parsers must give the same results for the same content.
        foreach (INgsRunFolder runFolder in new INgsRunFolder[] { Parsers.ParseRunFolder(folder), Parsers.ParseZippedRunFolder(zip) })
        {
            var metadata = Assert.Single(runFolder.Metadata);
            Assert.Equal(new RunUnitId(RunUnitId), metadata.Id);
            Assert.Equal((product, indexPlate, estimatedPanel), (metadata.IndexPlate.ProductType, metadata.IndexPlate.Name, metadata.EstimatedPanel.Value));
            Assert.Equal(instrument, runFolder.InstrumentType);
            Assert.True(runFolder.CountsFileExists(metadata));
            Assert.Equal(NgsRunFolderStatus.None, runFolder.RunFolderProductTypeStatus(product));
            // Any other product gives a mismatch: Reveal is checked against ExploreHT, and every
            // other product against Reveal.
            Assert.Equal(NgsRunFolderStatus.ProductTypeRunMismatch,
                runFolder.RunFolderProductTypeStatus(product == ProductType.Reveal ? ProductType.ExploreHT : ProductType.Reveal));

            // NA means no estimated panel, and a null panel is passed for it.
            var panel = estimatedPanel == "NA" ? (Panel?)null : Enum.Parse<Panel>(estimatedPanel);
            var library = new LibraryNumber(metadata.LibraryNumber);
            // Find is checked only with a known panel or for Reveal, which leaves out only the
            // version 4 row.
            if (panel != null || product == ProductType.Reveal)
            {
                Assert.Same(metadata, runFolder.Find(product, panel, indexPlate, library));
            }
            // No data set uses library 8, so this lookup throws for every version.
            Assert.Throws<ExploreException>(() => runFolder.Find(product, panel, indexPlate, new LibraryNumber(8)));
        }
    }

    /// <summary>
    /// Each row pairs a metadata text, or null for no file, with the exact exception type;
    /// Assert.IsType below does not accept subclasses and fails if nothing is thrown.
    /// </summary>
    public static TheoryData<string?, Type> InvalidRunFolders => new()
    {
        { null, typeof(NgsRunParseException) },                       // no run_metadata.json
        { "{ \"version\": 9 }", typeof(ExploreException) },           // unsupported version
        { "{ \"version\": 5, \"id\": 1 }", typeof(System.Text.Json.JsonException) },
    };

    [Theory]
    [MemberData(nameof(InvalidRunFolders))]
    public void InvalidRunFolderThrows(string? json, Type exception)
    {
        var folder = Directory.CreateDirectory(Path.Combine(_dir, "run")).FullName;
        if (json != null) File.WriteAllText(Path.Combine(folder, "run_metadata.json"), json);

        Assert.IsType(exception, Record.Exception(() => Parsers.ParseRunFolder(folder)));
    }

    [Fact]
    public void RunFolderThatIsMissingOrZippedWithoutOrWithTwoMetadataFilesThrows()
    {
        // A path that does not exist is refused the same way as a folder and as a zip.
        Assert.Throws<NgsRunParseException>(() => Parsers.ParseRunFolder(Path.Combine(_dir, "missing")));
        Assert.Throws<NgsRunParseException>(() => Parsers.ParseZippedRunFolder(Path.Combine(_dir, "missing.zip")));

        var zip = Path.Combine(_dir, "run.zip");
        // The same zip is checked twice. First it holds only a counts entry and is refused for
        // having no metadata. Then Update mode adds two metadata files in different folders, and
        // it is refused for having more than one.
        using (var archive = ZipFile.Open(zip, ZipArchiveMode.Create))
        {
            archive.CreateEntry("run/counts_1.csv");
        }
        Assert.Contains("Found no run metadata", Assert.Throws<NgsRunParseException>(() => Parsers.ParseZippedRunFolder(zip)).Message);

        using (var archive = ZipFile.Open(zip, ZipArchiveMode.Update))
        {
            archive.CreateEntry("a/run_metadata.json");
            archive.CreateEntry("b/run_metadata.json");
        }
        Assert.Contains("Found multiple run metadata", Assert.Throws<NgsRunParseException>(() => Parsers.ParseZippedRunFolder(zip)).Message);
    }
}
