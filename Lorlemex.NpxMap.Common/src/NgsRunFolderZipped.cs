/*
 * Presents a run folder stored inside a zip archive through the same INgsRunFolder members as the
 * on-disk folder. Constructors take Root, the archive path and one of four metadata DTO shapes and
 * copy the same fields as the on-disk version. Counts files are looked up as archive entries named
 * Root followed directly by the counts file name, so Root must end with its own separator, e.g.
 * Root "run/" and "a.csv" give "run/a.csv". Each lookup opens the archive anew and closes it
 * before returning.
 */
using System.IO.Compression;
using System.Text;

namespace Lorlemex.NpxMap.Common;

public class NgsRunFolderZipped : INgsRunFolder
{
    /// <summary>
    /// Path of the archive on disk; Root is an entry-name prefix inside it, not a file system path.
    /// </summary>
    private string ZipFilePath { get; init; }
    public string Root { get; init; }

    public NgsRunFolderZipped(string root, string zipFilePath, RunMetadataV1Dto runMetadata)
    {
        this.Root = root;
        this.ZipFilePath = zipFilePath;

        InstrumentId = runMetadata.InstrumentId;
        InstrumentType = InstrumentTypeExtensions.Parse(runMetadata.InstrumentType);
        PreProcessingDate = runMetadata.PreProcessingTimestamp;
        RunIdentifier = string.IsNullOrEmpty(runMetadata.FlowcellId)
            ? null
            : new RunIdentifier(runMetadata.FlowcellId);
        ExperimentName = runMetadata.ExperimentName;
        Metadata = (List<RunUnitMetadata>)runMetadata;
    }

    public NgsRunFolderZipped(string root, string zipFilePath, RunMetadataV2Dto runMetadata)
    {
        this.Root = root;
        ZipFilePath = zipFilePath;
        InstrumentId = runMetadata.InstrumentId;
        InstrumentType = InstrumentTypeExtensions.Parse(runMetadata.InstrumentType);
        PreProcessingDate = runMetadata.PreProcessingTimestamp;
        RunIdentifier = string.IsNullOrEmpty(runMetadata.FlowcellId)
            ? null
            : new RunIdentifier(runMetadata.FlowcellId);
        ExperimentName = runMetadata.ExperimentName;
        IlluminaLibraryId = runMetadata.IlluminaLibraryId;
        Metadata = (List<RunUnitMetadata>)runMetadata;
    }

    public NgsRunFolderZipped(string root, string zipFilePath, RunMetadataV4Dto runMetadata)
    {
        this.Root = root;
        ZipFilePath = zipFilePath;
        InstrumentId = runMetadata.InstrumentId;
        InstrumentType = InstrumentTypeExtensions.Parse(runMetadata.InstrumentType);
        PreProcessingDate = runMetadata.PreProcessingTimestamp;
        RunIdentifier = string.IsNullOrEmpty(runMetadata.FlowcellId)
            ? null
            : new RunIdentifier(runMetadata.FlowcellId);
        ExperimentName = runMetadata.ExperimentName;
        IlluminaLibraryId = runMetadata.IlluminaLibraryId;
        Metadata = (List<RunUnitMetadata>)runMetadata;
    }

    public NgsRunFolderZipped(string root, string zipFilePath, RunMetadataV5Dto runMetadata)
    {
        this.Root = root;
        ZipFilePath = zipFilePath;
        InstrumentId = runMetadata.InstrumentId;
        InstrumentType = runMetadata.InstrumentType;
        PreProcessingDate = runMetadata.PreProcessingTimestamp;
        RunIdentifier = string.IsNullOrEmpty(runMetadata.RunIdentifier)
            ? null
            : new RunIdentifier(runMetadata.RunIdentifier);
        ExperimentName = runMetadata.ExperimentName;
        // V5 stores the fixed text "Undefined" here, whereas the V1 constructor leaves
        // IlluminaLibraryId null.
        IlluminaLibraryId = "Undefined";
        Metadata = (List<RunUnitMetadata>)runMetadata;
    }

    public RunIdentifier? RunIdentifier { get; init; }
    public string InstrumentId { get; init; }
    public InstrumentType? InstrumentType { get; init; }
    public DateTime PreProcessingDate { get; init; }
    public string ExperimentName { get; init; }

    public string? IlluminaLibraryId { get; init; }

    public IEnumerable<RunUnitMetadata> Metadata { get; init; }

    public bool CountsFileExists(RunUnitMetadata runUnitMetadata)
    {
        using ZipArchive archive = ZipFile.OpenRead(ZipFilePath);
        // Plain concatenation rather than Path.Join, because entry names are matched as whole
        // strings and no separator is inserted.
        return archive.GetEntry(Root + runUnitMetadata.CountsFileName) != null;
    }

    public CountsData GetCountsFile(RunUnitMetadata runUnitMetadata)
    {
        using ZipArchive archive = ZipFile.OpenRead(ZipFilePath);
        var entry = archive.GetEntry(Root + runUnitMetadata.CountsFileName);
        // A missing entry surfaces as NgsRunParseException naming the file and Root.
        if (entry is null)
            throw new NgsRunParseException($"Counts file {runUnitMetadata.CountsFileName} does not exist in {Root}");

        // The using declarations unwind in reverse order, so reader and stream close before the
        // archive and parsing must complete within this call.
        using var stream = entry.Open();
        // Encoding.Default is UTF-8 on .NET Core and later.
        using var reader = new StreamReader(stream, Encoding.Default);
        return Parsers.ParseCounts(reader);
    }
}
