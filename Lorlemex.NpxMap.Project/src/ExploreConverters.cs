/*
 * Converts the in-memory project model to Protobuf messages and back, and writes and reads three
 * kinds of file: the project file, run-unit files and gzip-compressed counts files. Each writer
 * builds a Proto message, streams it through a CryptoStream that feeds a SHA256 instance on its
 * way to the file, and returns the digest as hex through ToHashString. Each reader parses with the
 * generated Parser, wraps IOException-derived errors in ExploreException, and rebuilds domain
 * objects through overloaded Into extension methods, one per type and direction. Named enums are
 * stored by name and restored with Enum.Parse, while status and flag enums are stored as int
 * casts. Optional strings are written as "", and several readers turn empty or whitespace text
 * back into null.
 */
using Google.Protobuf;
using Google.Protobuf.WellKnownTypes;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using Enum = System.Enum;

namespace Lorlemex.NpxMap.Project;

/// <summary>
/// Holds no state of its own. The only state a writer shares with the hash it returns is the SHA256
/// instance it creates locally.
/// </summary>
public static class ExploreConverters
{
    #region projects

    /// <summary>
    /// Scalar fields are copied first, then every map and repeated field is filled by a loop.
    /// Protobuf map and repeated fields are read-only properties, so they can only be filled with
    /// Add. Optional text is written as "" through OrDefault, so in the file an absent value and an
    /// empty one look the same.
    /// </summary>
    [SuppressMessage("Copy Paste Detector", "CP0012:Unbalanced code blocks (from paste)",
        Justification = "These use incompatible libraries, further optimization not worth it")]
    internal static Proto.Project ToPersistableProject(ExploreProject project)
    {
        var projectInformation = project.ProjectInformation;
        // Run data is fetched once and then reused for all of the run-related fields below.
        var runData = project.GetRunData();

        // Version is the number that ReadProject later compares against ExploreProject.Version.
        // Enum-typed values are stored by their names, so renaming an enum member breaks reading
        // of existing files.
        var persistableProject = new Proto.Project
        {
            Version = project.GetProjectVersion(),
            ProductType = project.ProductType.ToString(),
            ProjectId = project.ProjectId.ToString(),
            ProjectName = projectInformation.ProjectName.Value,
            ProjectState = project.ProjectState.ToString(),
            ProjectInformation = new Proto.ProjectInformation
            {
                NormalizationType = projectInformation.NormalizationType.ToString(),
                SampleMatrix = projectInformation.SampleMatrix.OrDefault(""),
                CustomerName = projectInformation.CustomerName.OrDefault(""),
                CustomerEmail = projectInformation.CustomerEmail.OrDefault(""),
                BusinessDevelopmentManagerName = projectInformation.BusinessDevelopmentManagerName.OrDefault(""),
                BusinessDevelopmentManagerEmail = projectInformation.BusinessDevelopmentManagerEmail.OrDefault(""),
                AnalysisLabName = projectInformation.AnalysisLabName.OrDefault(""),
                AnalysisLabEmail = projectInformation.AnalysisLabEmail.OrDefault(""),
                ReportComment = projectInformation.ReportComment.OrDefault("")
            }
        };

        // Project metadata.
        foreach (var (key, value) in projectInformation.Annotations)
        {
            persistableProject.Annotations.Add(key, value);
        }

        // Run data.
        foreach (var (panel, dar) in runData.SelectedDarIds)
        {
            // The Panel enum and the DarId are stored as strings. ReadProject reverses this with
            // Enum.Parse<Panel> and new DarId.
            persistableProject.SelectedDarIds.Add(panel.ToString(), dar.ToString());
        }

        // Only the dictionary values are written. On read, the key is rebuilt from each layout's
        // own PlateId, so the key and the layout id must agree for a round trip to reproduce the
        // dictionary.
        foreach (var plateLayout in runData.PlateLayouts.Values.Into())
        {
            persistableProject.PlateLayouts.Add(plateLayout);
        }

        // As with plate layouts, the dictionary key is dropped here and rebuilt from each
        // RunUnitInfo's RunUnitId when the file is read.
        foreach (var runUnitInfo in runData.RunUnits.Values.Into())
        {
            persistableProject.RunUnits.Add(runUnitInfo);
        }

        foreach (var (runUnitId, checksum) in runData.RunUnitChecksums)
        {
            // The checksums go into a string-keyed map. ReadProject converts each key back with
            // new RunUnitId.
            persistableProject.RunUnitChecksums.Add(runUnitId.ToString(), checksum);
        }

        foreach (var (runUnitId, checksum) in runData.CountsFileChecksums)
        {
            persistableProject.CountsFileChecksums.Add(runUnitId.ToString(), checksum);
        }

        // A RunLogAnnotation does not carry its own run unit id, so the dictionary key is passed
        // into Into and stored in the message. On read, that field becomes the key again.
        foreach (var runLogAnnotation in runData.RunLogAnnotations.Select(x => x.Value.Into(x.Key)))
        {
            persistableProject.RunLogAnnotations.Add(runLogAnnotation);
        }

        foreach (var comment in projectInformation.Comments.Into())
        {
            persistableProject.ProjectComments.Add(comment);
        }

        // The history events are serialized in enumeration order. ReadProject hands them back to
        // History as a list in that same order.
        foreach (var projectEvent in project.History.Events.Into())
        {
            persistableProject.ProjectEvents.Add(projectEvent);
        }

        return persistableProject;
    }

    /// <summary>
    /// Writes the project as a single Protobuf message and returns the SHA-256 hex of the bytes
    /// written. FileMode.Create truncates any existing file at path.
    /// </summary>
    internal static string WriteProject(
        ExploreProject project,
        string path)
    {
        // The hash covers the serialized bytes exactly as they reach the file. It is a checksum of
        // the file itself, not of the project content, so any change in field order or encoding
        // changes it.
        var result = ToPersistableProject(project);
        // The SHA256 instance serves as the CryptoStream transform and is read again after the
        // using block. It must therefore outlive both streams.
        var sha = SHA256.Create();

        // Calculate a checksum for the project file (note, this is not the same as the project checksum).
        using (var outfile = File.Open(path, FileMode.Create))
        using (var cs = new CryptoStream(outfile, sha, CryptoStreamMode.Write, leaveOpen: true))
        {
            // The crypto stream hashes each block of the encoded message and passes it on to the
            // file. Because of leaveOpen, disposing the crypto stream leaves the file open, and
            // the outer using block then closes it.
            result.WriteTo(cs);
        }

        // Lower-case hex of 32 bytes, so always 64 characters.
        return sha.ToHashString();
    }

    /// <summary>
    /// Reverses WriteProject. It parses the file, rejects files from newer versions, rebuilds the
    /// history and project information, converts the run data, and then constructs the project.
    /// Only IOException-derived errors are wrapped. Exceptions from Enum.Parse, Guid.Parse, Version
    /// or the domain constructors propagate unchanged.
    /// </summary>
    internal static ExploreProject ReadProject(
        string path,
        IChecksumSignature checksumSignature,
        PanelService panelService,
        ILogger logger)
    {
        // The file opened is derived from path by ProjectFile(), while the unchanged path is what
        // the loaded project is given below.
        using var infile = File.Open(path.ProjectFile(), FileMode.Open);
        // The variable is declared outside the try block so the parsed message stays usable after
        // the catch.
        Proto.Project result;
        try
        {
            // Google.Protobuf raises malformed-data errors as InvalidProtocolBufferException,
            // which derives from IOException. Truncated or corrupt files are therefore wrapped in
            // the same ExploreException as storage errors.
            result = Proto.Project.Parser.ParseFrom(infile);
        }
        catch (IOException ex)
        {
            // The message reports the path as given, not the file name derived by ProjectFile().
            throw new ExploreException($"Failed to read project with path {path} from storage ", ex);
        }

        // Checked only after a full parse. Fields unknown to this build are skipped by protobuf,
        // so only the stored version number can reveal a newer file.
        if (result.Version > ExploreProject.Version)
        {
            // For example, a file that stores version 3, read by a build whose
            // ExploreProject.Version is 2, ends up here. A stored version of 2 or lower passes.
            throw new ProjectException($"Software is outdated, the project has been created with a newer version ({result.Version}) "
                + $"than what this software supports ({ExploreProject.Version})");
        }

        // Enum.Parse throws on any name that this build's enum does not define. Enum values must
        // keep their names to stay readable.
        var productType = Enum.Parse<ProductType>(result.ProductType);
        // The history is built first because the project information builder depends on it.
        var history = new History(productType, panelService, result.ProjectEvents.Into().ToList());
        // The stored strings reach the builder unchanged, including the "" values written for
        // absent optional fields. How those empty strings are handled is up to the With methods.
        var projectInformation = new ProjectInformationBuilder(history)
            .WithProjectName(result.ProjectName)
            .WithSampleMatrix(result.ProjectInformation.SampleMatrix)
            .WithCustomerName(result.ProjectInformation.CustomerName)
            .WithCustomerEmail(result.ProjectInformation.CustomerEmail)
            .WithBusinessDevelopmentManagerName(result.ProjectInformation.BusinessDevelopmentManagerName)
            .WithBusinessDevelopmentManagerEmail(result.ProjectInformation.BusinessDevelopmentManagerEmail)
            .WithAnalysisLabName(result.ProjectInformation.AnalysisLabName)
            .WithAnalysisLabEmail(result.ProjectInformation.AnalysisLabEmail)
            .WithReportComment(result.ProjectInformation.ReportComment)
            .WithNormalizationType(result.ProjectInformation.NormalizationType)
            .WithProjectComments(result.ProjectComments.Into())
            .WithAnnotations(result.Annotations.ToDictionary(x => x.Key, x => x.Value))
            .Build();

        // ToDictionary throws on duplicate keys, so a file with two entries for the same panel or
        // run unit id fails to load.
        var runData = new RunData
        {
            SelectedDarIds = result.SelectedDarIds.ToDictionary(x => Enum.Parse<Panel>(x.Key), x => new DarId(x.Value)),
            PlateLayouts = result.PlateLayouts.Into(),
            RunUnits = result.RunUnits.Into(),
            RunUnitChecksums = result.RunUnitChecksums.ToDictionary(x => new RunUnitId(x.Key), x => x.Value),
            CountsFileChecksums = result.CountsFileChecksums.ToDictionary(x => new RunUnitId(x.Key), x => x.Value),
            RunLogAnnotations = result.RunLogAnnotations.ToDictionary(x => new RunUnitId(x.RunUnitId), x => x.Into()),
        };

        // The project keeps the version read from the file, not the current
        // ExploreProject.Version. The same History instance goes both to the project and into the
        // information builder, so the two share it. Guid.Parse throws FormatException on a
        // malformed id.
        return new ExploreProject(
            productType,
            panelService,
            logger,
            path,
            result.Version,
            checksumSignature,
            runData)
        {
            ProjectId = Guid.Parse(result.ProjectId),
            ProjectState = Enum.Parse<ProjectState>(result.ProjectState),
            ProjectInformation = projectInformation,
            History = history
        };
    }

    #endregion

    #region run units

    /// <summary>
    /// Maps the QC blocks and the unmapped datapoints. Info is not written here; ReadRunUnit takes
    /// it back from the caller.
    /// </summary>
    internal static Proto.RunUnitData ToPersistableRunUnit(Lorlemex.NpxMap.QC.RunUnitData entry)
    {
        var result = new Proto.RunUnitData();

        // Each block is pulled from the lazy iterator over blocks and added here, so conversion
        // errors for a block appear during this loop.
        foreach (var block in entry.Blocks.Into())
        {
            result.Blocks.Add(block);
        }

        // The unmapped datapoints become the same CountsRecord messages that counts files use.
        // Their order is kept.
        foreach (var datapoint in entry.UnmappedDatapoints.Into())
        {
            result.UnmappedDatapoints.Add(datapoint);
        }

        return result;
    }

    /// <summary>
    /// File.Create overwrites any existing file at path, just as FileMode.Create does in
    /// WriteProject.
    /// </summary>
    internal static string WriteRunUnit(Lorlemex.NpxMap.QC.RunUnitData entry, string path)
    {
        var result = ToPersistableRunUnit(entry);
        var sha = SHA256.Create();

        // Same hashing pattern as WriteProject. The hash is available only once the crypto stream
        // has been disposed.
        using (var outfile = File.Create(path))
        using (var cs = new CryptoStream(outfile, sha, CryptoStreamMode.Write, leaveOpen: true))
        {
            result.WriteTo(cs);
        }

        return sha.ToHashString();
    }

    /// <summary>
    /// The file holds only blocks and unmapped datapoints. Nothing in it links it to entry, so
    /// pairing the right path with the right RunUnit is up to the caller.
    /// </summary>
    internal static Lorlemex.NpxMap.QC.RunUnitData ReadRunUnit(RunUnit entry, string path)
    {
        using var infile = File.Open(path, FileMode.Open);
        try
        {
            var result = Proto.RunUnitData.Parser.ParseFrom(infile);
            // Materialized inside the try so that parse and read errors are wrapped here and not
            // deferred to the caller.
            var datapoints = result.UnmappedDatapoints.Into().ToList();

            return new Lorlemex.NpxMap.QC.RunUnitData
            {
                Info = entry,
                Blocks = result.Blocks.Into(),
                UnmappedDatapoints = new CountsData(datapoints)
            };
        }
        catch (IOException ex)
        {
            throw new ExploreException($"Failed to read run unit at path {path} from storage ", ex);
        }
    }

    public static string WriteCountsFile(CountsData counts, string path)
    {
        // The records are copied into the message before the file is opened. If enumerating counts
        // fails, no file is created or truncated.
        var sha = SHA256.Create();
        var countsRaw = new Proto.Counts();
        foreach (var record in counts.Into())
        {
            countsRaw.Records.Add(record);
        }

        // Streams are disposed innermost first. The gzip stream flushes its trailer into the
        // crypto stream before the hash is finalized.
        using (var outfile = File.Open(path, FileMode.Create))
        using (var cs = new CryptoStream(outfile, sha, CryptoStreamMode.Write, leaveOpen: true))
        using (var gz = new GZipStream(cs, CompressionMode.Compress))
        {
            // The returned hash is over the compressed bytes on disk, not over the protobuf
            // payload.
            countsRaw.WriteTo(gz);
        }

        return sha.ToHashString();
    }

    /// <summary>
    /// Reverses WriteCountsFile. The gzip stream sits between the file and the parser, so the bytes
    /// on disk must be the compressed form.
    /// </summary>
    public static CountsData ReadCountsFile(string path)
    {
        using var infile = File.Open(path, FileMode.Open);
        // Decompression runs lazily while the parser reads. Corrupt gzip data surfaces as an
        // IOException-derived error inside the try.
        using var gz = new GZipStream(infile, CompressionMode.Decompress);
        try
        {
            // ToList forces all records to be read before the streams are disposed.
            var result = Proto.Counts.Parser.ParseFrom(gz)
                .Into()
                .ToList();

            // The record order in the file becomes the row order of the returned CountsData.
            return new CountsData(result);
        }
        catch (IOException ex)
        {
            throw new ExploreException($"Failed to read counts at path {path} from storage ", ex);
        }
    }

    #endregion

    #region extension methods

    /// <summary>
    /// All three writers share this helper, so a missing digest raises ProjectException even during
    /// run-unit or counts writes.
    /// </summary>
    private static string ToHashString(this SHA256 sha256)
    {
        var bytes = sha256.Hash;
        // Hash stays null until the hashing transform has been finalized, which here happens on
        // disposal of the crypto stream.
        if (bytes == null)
        {
            throw new ProjectException("Project file checksum could not be calculated");
        }

        // Two hex characters per byte.
        var sb = new StringBuilder(bytes.Length * 2);

        foreach (var b in bytes)
        {
            // Invariant culture with x2 gives zero-padded lower-case hex, for example byte 10
            // becomes "0a".
            sb.AppendFormat(CultureInfo.InvariantCulture, "{0:x2}", b);
        }

        // For a 32-byte SHA-256 digest, the loop appends 32 pairs of characters.
        return sb.ToString();
    }

    private static IEnumerable<Proto.PlateLayout> Into(this IEnumerable<PlateLayout> plateLayouts)
    {
        return plateLayouts.Select(x =>
        {
            // A null PlateMetaData leaves the message field unset. On read, that unset field comes
            // back as null and so restores null. RunIdentifier is stored in the FlowcellId field
            // and read back from that same field. The index plate name is stored in short form and
            // read back with ParseIndexPlateName.
            var result = new Proto.PlateLayout
            {
                PlateId = x.PlateId.ToString(),
                Metadata = x.PlateMetaData is null
                    ? null
                    : new Proto.PlateMetadata
                    {
                        SamplePlate = x.PlateMetaData.SamplePlate.OrDefault(""),
                        SampleSourcePlate = x.PlateMetaData.SampleSourcePlate.OrDefault(""),
                        FlowcellId = x.PlateMetaData.RunIdentifier.Value,
                        FlowcellSide = x.PlateMetaData.FlowcellSide.Value,
                        IndexPlateName = x.PlateMetaData.IndexPlateName.ToShortName()
                    }
            };

            foreach (var well in x.Wells)
            {
                // Each well keeps its index, its sample id and its SampleType by name. The order
                // of the wells is kept.
                result.Wells.Add(new Proto.Well
                {
                    WellIndex = well.WellIndex.Value,
                    SampleId = well.SampleId.Value,
                    SampleType = well.SampleType.ToString()
                });
            }

            return result;
        });
    }

    private static IEnumerable<Proto.RunUnitInfo> Into(this IEnumerable<RunUnit> runUnits)
    {
        // An empty software name is replaced by "Unknown software" both here and on read, so an
        // empty name never survives a round trip. Samples uses collection-initializer syntax
        // because the repeated field has no setter. The projected sequence is passed as a single
        // argument to the repeated field's range Add. The nested Version and Metadata messages are
        // always set, which lets the reader use them without null checks.
        return runUnits.Select(x => new Proto.RunUnitInfo
        {
            RunUnitId = x.Id.ToString(),
            DarId = x.DarId.ToString(),
            Panel = x.Panel.ToString(),
            PlateId = x.PlateId.ToString(),
            SamplePlate = x.SamplePlate.OrDefault(""),
            SampleSourcePlate = x.SampleSourcePlate.OrDefault(""),
            Included = x.Included,
            Version = new Proto.RunUnitVersion
            {
                Calculations = x.Version.CalculationSpec,
                ReferenceValues = x.Version.ReferenceValues.ToString(),
                SoftwareVersion = x.Version.SoftwareInformation.Version.ToString(),
                SoftwareName = string.IsNullOrEmpty(x.Version.SoftwareInformation.Name)
                    ? "Unknown software"
                    : x.Version.SoftwareInformation.Name
            },
            Metadata = x.Metadata.Into(),
            Samples = {
                x.Samples.Select(y => new Proto.Well
                {
                    WellIndex = y.WellIndex.Value,
                    SampleId = y.SampleId.Value,
                    SampleType = y.SampleType.ToString()
                })
            }
        });
    }

    /// <summary>
    /// Iterated lazily. Blocks are converted only as the caller enumerates.
    /// </summary>
    private static IEnumerable<Proto.Block> Into(this List<BlockData> blocks)
    {
        foreach (var block in blocks)
        {
            // The status and flag enums are cast to int. On read they are cast back without a
            // range check, so an unknown number becomes an undefined enum value and does not cause
            // an error. A combination of effects is stored as the bitwise OR of its members and
            // comes back intact.
            var blockData = new Proto.Block
            {
                BlockType = block.Block.ToString(),
                BlockQcStatus = (int)block.BlockQcStatus,
                SystematicEffects = (int)block.SystematicEffects, // int to allow serialize "OR"-ed effects.
                AmpCtrl = block.AmpCtrl.Into(),
                ExtCtrl = block.ExtCtrl.Into(),
                IncCtrl = block.IncCtrl.Into()
            };

            foreach (var sampleStatus in block.SampleBlockQcStatus)
            {
                // The per-sample statuses, counts and warnings are kept in their original order,
                // so their positions match the in-memory lists after a reload.
                blockData.SampleBlockQcStatus.Add((int)sampleStatus);
            }

            foreach (var count in block.CountsPerSample)
            {
                blockData.CountsPerSample.Add(count.Value);
            }

            foreach (var warning in block.AssayQcWarns)
            {
                blockData.AssayQcWarnings.Add((int)warning);
            }

            // Assays of every category are kept so they survive a reload.
            foreach (var assay in block.GetNonControlAssays(includeAll: true))
            {
                blockData.Assays.Add(assay.Into());
            }

            // The block is yielded only once all of its repeated fields have been filled.
            yield return blockData;
        }
    }

    private static Proto.Assay Into(this AssayData assayData)
    {
        // The metadata message is always set, which lets the reader dereference assay.Metadata
        // without a check. AssayType and AssayCategory are stored by name.
        var assay = new Proto.Assay
        {
            Metadata = new Proto.AssayMetadata
            {
                ForwardBarcode = assayData.ForwardBarcode.Value,
                LorlemexId = assayData.LorlemexId.Value,
                AssayName = assayData.AssayName.Value,
                AssayType = assayData.AssayType.ToString(),
                AssayCategory = assayData.AssayCategory.ToString(),
                UniprotId = assayData.UniprotId.Value
            },
            SystematicEffects = (int)assayData.SystematicEffects // int to allow serialize "OR"-ed effects.
        };

        // IntraCv is set only when present. On read, HasIntraCv separates an absent value from a
        // stored zero.
        if (assayData.IntraCV is not null)
        {
            assay.IntraCv = (float)(assayData.IntraCV ?? throw new InvalidOperationException("Tried to write nullable IntraCV data")).Value;
        }

        // NPX values are narrowed to float, so reloaded values can differ from the originals in
        // low-order digits.
        foreach (var pcNorm in assayData.NpxPcNorm.Select(x => (float)x.Value))
        {
            assay.NpxPcNorm.Add(pcNorm);
        }

        foreach (var intNorm in assayData.NpxIntNorm.Select(x => (float)x.Value))
        {
            assay.NpxIntNorm.Add(intNorm);
        }

        foreach (var extNpx in assayData.ExtNpx.Select(x => (float)x.Value))
        {
            assay.ExtNpx.Add(extNpx);
        }

        // Counts are copied without any conversion, unlike the NPX lists above.
        foreach (var count in assayData.Counts.Select(x => x.Value))
        {
            assay.Counts.Add(count);
        }

        return assay;
    }

    #endregion

    #region static extensions

    /// <summary>
    /// Deferred projection with the same field mapping as the CountsData iterator further down.
    /// When the argument's static type is exactly CountsData, overload resolution picks that other
    /// overload.
    /// </summary>
    private static IEnumerable<Proto.CountsRecord> Into(this IEnumerable<CountsRow> countsRows)
    {
        return countsRows.Select(x => new Proto.CountsRecord
        {
            SampleIndex = x.SampleIndex.Value,
            ForwardBarcode = x.ForwardBarcode,
            Counts = x.Count
        });
    }

    private static IEnumerable<Proto.ProjectComment> Into(this IEnumerable<ProjectComment> comments)
    {
        // Timestamp.FromDateTimeOffset stores the instant in UTC. The offset is dropped, and on
        // read the value comes back as a UTC DateTime.
        return comments.Select(x => new Proto.ProjectComment
        {
            Timestamp = Timestamp.FromDateTimeOffset(x.Timestamp),
            UserId = x.User.Id,
            Username = x.User.Name,
            Content = x.Comment.ToString()
        });
    }

    private static IEnumerable<Proto.ProjectEvent> Into(this IEnumerable<ProjectEvent> events)
    {
        return events.Select(x =>
        {
            // Software information and the panel data archive are optional and written as "". On
            // read, an empty SoftwareVersion makes the whole SoftwareInformation null, so a name
            // stored without a version is lost. The Reason is stored as text and passed back to
            // ProjectEvent as that string.
            return new Proto.ProjectEvent
            {
                Timestamp = Timestamp.FromDateTimeOffset(x.Timestamp),
                UserId = x.User.Id,
                Username = x.User.Name,
                SoftwareVersion = x.SoftwareInformation?.Version.ToString() ?? "",
                SoftwareName = x.SoftwareInformation?.Name ?? "",
                PanelDataArchive = x.PanelDataArchive?.ToString() ?? "",
                Reason = x.Reason.ToString()
            };
        });
    }

    private static Proto.RunLogAnnotation Into(this RunLogAnnotation annotation, RunUnitId runUnitId)
    {
        // A null Comment or RerunOf is written as "". On read, whitespace as well as empty text
        // becomes null. PrimaryCause is read back with ParsePrimaryCause instead of Enum.Parse.
        return new Proto.RunLogAnnotation
        {
            RunUnitId = runUnitId.ToString(),
            ManualAssessment = annotation.ManualAssessment.ToString(),
            PrimaryCause = annotation.PrimaryCause.ToString(),
            StepFailed = annotation.StepFailed.ToString(),
            IncludeReason = annotation.IncludeReason.ToString(),
            PerformRerun = annotation.PerformRerun,
            Comment = annotation.Comment.OrDefault(""),
            RerunOf = annotation.RerunOf.OrDefault("")
        };
    }

    private static Proto.RunMetadata Into(this RunUnitMetadata metadata)
    {
        // Null strings become "". When IlluminaMetadata is null, all of its fields become "" and
        // ReadsPf becomes 0. On read, IlluminaMetadata is recreated only if FlowcellType is not
        // blank, so Illumina metadata with an empty FlowcellType comes back as null. A null
        // RunIdentifier or RunId comes back as "", not null. LibraryMetadata and RunUnitMetadata
        // are always set, so the reader can use them directly.
        var result = new Proto.RunMetadata
        {
            ExperimentName = metadata.ExperimentName ?? "",
            InstrumentType = metadata.InstrumentType.ToString(),
            PreProcessingRunTimestamp = Timestamp.FromDateTimeOffset(metadata.PreProcessingRunTimestamp),
            Id = metadata.RunId ?? "",
            InstrumentId = metadata.InstrumentId,
            RunIdentifier = metadata.RunIdentifier ?? "",
            FlowcellType = metadata.IlluminaMetadata?.FlowcellType ?? "",
            FlowcellSide = metadata.IlluminaMetadata?.FlowcellSide ?? "",
            PreProcessingName = metadata.PreProcessingSoftware.Name,
            PreProcessingVersion = metadata.PreProcessingSoftware.Version,
            IlluminaLibraryId = metadata.IlluminaMetadata is null ? "" : metadata.IlluminaMetadata.IlluminaLibraryId.OrDefault(""),
            SequencingRecipeName = metadata.IlluminaMetadata?.SequencingRecipeName ?? "",
            PreProcessingDataFormat = metadata.PreProcessingDataFormat.OrDefault(""),
            PreProcessingMethod = metadata.PreProcessingMethod,
            LibraryMetadata = new Proto.LibraryMetadata
            {
                LibraryNumber = metadata.LibraryNumber,
                Reads = metadata.Reads,
                ReadsPf = metadata.IlluminaMetadata?.ReadsPassedFilter ?? 0
            },
            RunUnitMetadata = new Proto.RunUnitMetadata()
            {
                Id = metadata.Id.ToString(),
                CountsFileName = metadata.CountsFileName,
                IndexPlateName = metadata.IndexPlate.Name.ToShortName(),
                IndexListVersion = metadata.IndexPlate.GetIndexListVersion().Value,
                EstimatedPanel = metadata.EstimatedPanel.Value,
                MatchedCounts = metadata.MatchedCounts
            }
        };

        foreach (var (key, value) in metadata.Annotations)
        {
            // The annotations are copied entry by entry, because protobuf maps cannot be assigned.
            result.Annotations.Add(key, value);
        }

        return result;
    }

    private static IEnumerable<Proto.CountsRecord> Into(this CountsData counts)
    {
        // Iterator version: each CountsRecord is created only when the caller asks for it. This is
        // why WriteCountsFile copies all records into the message first.
        foreach (var row in counts)
        {
            yield return new Proto.CountsRecord
            {
                SampleIndex = row.SampleIndex.Value,
                ForwardBarcode = row.ForwardBarcode,
                Counts = row.Count
            };
        }
    }

    private static Dictionary<PlateId, PlateLayout> Into(this IEnumerable<Proto.PlateLayout> plateLayouts)
    {
        // The plate id is both the key and the layout id. Duplicate ids throw.
        return plateLayouts.ToDictionary(x => new PlateId(x.PlateId), x => new PlateLayout(
            new PlateId(x.PlateId),
            x.Wells.Select(y => new Common.Well
            {
                WellIndex = new WellIndex(y.WellIndex),
                SampleId = new SampleId(y.SampleId),
                SampleType = Enum.Parse<SampleType>(y.SampleType)
            }).ToList(),
            x.Metadata == null
                ? null
                : new PlateMetaData
                {
                    SamplePlate = new SamplePlate(x.Metadata.SamplePlate),
                    SampleSourcePlate = new SampleSourcePlate(x.Metadata.SampleSourcePlate),
                    RunIdentifier = new RunIdentifier(x.Metadata.FlowcellId),
                    FlowcellSide = new FlowcellSide(x.Metadata.FlowcellSide),
                    IndexPlateName = x.Metadata.IndexPlateName.ParseIndexPlateName()
                }));
    }

    private static Dictionary<RunUnitId, RunUnit> Into(this IEnumerable<Proto.RunUnitInfo> runUnits)
    {
        // An empty ReferenceValues falls back to "0.1.0". SoftwareVersion gets no such fallback,
        // and new Version throws on an empty or malformed string. A blank SamplePlate or
        // SampleSourcePlate becomes null. Version and Metadata are dereferenced without checks,
        // relying on the writer always setting them. Duplicate run unit ids make ToDictionary
        // throw.
        return runUnits.ToDictionary(x => new RunUnitId(x.RunUnitId), x => new RunUnit
        {
            Version = new RunUnitVersion
            {
                CalculationSpec = x.Version.Calculations,
                ReferenceValues = new Version(string.IsNullOrEmpty(x.Version.ReferenceValues)
                    ? "0.1.0"
                    : x.Version.ReferenceValues),
                SoftwareInformation = new SoftwareInformation(
                    new Version(x.Version.SoftwareVersion),
                    string.IsNullOrEmpty(x.Version.SoftwareName)
                        ? "Unknown software"
                        : x.Version.SoftwareName)
            },
            Id = new RunUnitId(x.RunUnitId),
            DarId = new DarId(x.DarId),
            Panel = Enum.Parse<Panel>(x.Panel),
            PlateId = new PlateId(x.PlateId),
            SamplePlate = string.IsNullOrWhiteSpace(x.SamplePlate) ? null : new SamplePlate(x.SamplePlate),
            SampleSourcePlate = string.IsNullOrWhiteSpace(x.SampleSourcePlate)
                ? null
                : new SampleSourcePlate(x.SampleSourcePlate),
            Included = x.Included,
            Metadata = x.Metadata.Into(),
            Samples = x.Samples.Select(y => new Common.Well
            {
                WellIndex = new WellIndex(y.WellIndex),
                SampleId = new SampleId(y.SampleId),
                SampleType = Enum.Parse<SampleType>(y.SampleType)
            }).ToList()
        });
    }

    private static List<BlockData> Into(this IList<Proto.Block> blocks)
    {
        // Built eagerly, so every block is converted before the method returns.
        List<BlockData> blockData = [];

        foreach (var block in blocks)
        {
            blockData.Add(
                new BlockData
                {
                    Block = Enum.Parse<Common.Block>(block.BlockType),
                    SampleBlockQcStatus = block.SampleBlockQcStatus.Select(x => (SampleBlockQcStatus)x).ToList(),
                    CountsPerSample = block.CountsPerSample.Select(x => new Counts(x)).ToList(),
                    BlockQcStatus = (BlockQCStatus)block.BlockQcStatus,
                    AssayQcWarns = block.AssayQcWarnings.Select(x => (AssayQcWarn)x).ToList(),
                    SystematicEffects = (SystematicEffects)block.SystematicEffects,
                    AmpCtrl = block.AmpCtrl.Into(),
                    ExtCtrl = block.ExtCtrl.Into(),
                    IncCtrl = block.IncCtrl.Into(),
                    Assays = block.Assays.Select(x => x.Into()).ToList()
                });
        }

        return blockData;
    }

    private static AssayData Into(this Proto.Assay assay)
    {
        // Each list is materialized before the object is built, in the order the values were
        // stored.
        var pcNormData = assay.NpxPcNorm.Select(x => new NpxPcNorm(x)).ToList();
        var intNormData = assay.NpxIntNorm.Select(x => new NpxIntNorm(x)).ToList();
        var extNpxData = assay.ExtNpx.Select(x => new ExtNpx(x)).ToList();
        var countsData = assay.Counts.Select(x => new Counts(x)).ToList();

        return new AssayData
        {
            ForwardBarcode = new ForwardBarcode(assay.Metadata.ForwardBarcode),
            LorlemexId = new LorlemexId(assay.Metadata.LorlemexId),
            AssayName = new AssayName(assay.Metadata.AssayName),
            AssayType = Enum.Parse<AssayType>(assay.Metadata.AssayType),
            AssayCategory = Enum.Parse<AssayCategory>(assay.Metadata.AssayCategory),
            UniprotId = new UniprotId(assay.Metadata.UniprotId),
            NpxPcNorm = pcNormData,
            NpxIntNorm = intNormData,
            ExtNpx = extNpxData,
            Counts = countsData,
            SystematicEffects = (SystematicEffects)assay.SystematicEffects,
            IntraCV = assay.HasIntraCv ? new IntraCV(assay.IntraCv) : null
        };
    }

    private static IEnumerable<CountsRow> Into(this IEnumerable<Proto.CountsRecord> countsRecords)
    {
        // Deferred projection. Each SampleIndex is wrapped around a WellIndex built from the
        // stored integer.
        return countsRecords.Select(x => new CountsRow
        {
            SampleIndex = new SampleIndex(new WellIndex(x.SampleIndex)),
            ForwardBarcode = x.ForwardBarcode,
            Count = x.Counts
        });
    }

    private static IEnumerable<ProjectComment> Into(this IEnumerable<Proto.ProjectComment> comments)
    {
        // Timestamp.ToDateTime returns a UTC DateTime, whatever offset the original value had.
        return comments.Select(x => new ProjectComment(
            x.Timestamp.ToDateTime(),
            new User(x.UserId, x.Username),
            new Comment(x.Content)));
    }

    private static IEnumerable<ProjectEvent> Into(this IEnumerable<Proto.ProjectEvent> events)
    {
        // Empty strings, which the writer uses for absent values, become null software information
        // and a null archive version. PanelDataArchive is parsed as a Version, so non-empty text
        // that is not a valid version throws.
        return events.Select(x => new ProjectEvent(
            x.Timestamp.ToDateTime(),
            new User(x.UserId, x.Username),
            string.IsNullOrEmpty(x.SoftwareVersion)
                ? null
                : new SoftwareInformation(new Version(x.SoftwareVersion), x.SoftwareName),
            string.IsNullOrEmpty(x.PanelDataArchive)
                ? null
                : new Version(x.PanelDataArchive),
            x.Reason)
        );
    }

    private static RunLogAnnotation Into(this Proto.RunLogAnnotation annotation)
    {
        // ManualAssessment, StepFailed and IncludeReason must match member names exactly, or
        // Enum.Parse throws.
        return new RunLogAnnotation
        {
            ManualAssessment = Enum.Parse<ManualAssessment>(annotation.ManualAssessment),
            PrimaryCause = annotation.PrimaryCause.ParsePrimaryCause(),
            StepFailed = Enum.Parse<StepFailed>(annotation.StepFailed),
            IncludeReason = Enum.Parse<IncludeReason>(annotation.IncludeReason),
            PerformRerun = annotation.PerformRerun,
            Comment = string.IsNullOrWhiteSpace(annotation.Comment) ? null : new RunAnnotationComment(annotation.Comment),
            RerunOf = string.IsNullOrWhiteSpace(annotation.RerunOf) ? null : new PlateId(annotation.RerunOf)
        };
    }

    private static RunUnitMetadata Into(this Proto.RunMetadata metadata)
    {
        // The index plate is rebuilt from two stored fields, the short name and the index list
        // version, before the metadata object is created.
        var indexPlateName = metadata.RunUnitMetadata.IndexPlateName.ParseIndexPlateName();
        var indexListVersion = new IndexListVersion(metadata.RunUnitMetadata.IndexListVersion);
        var indexPlate = new IndexPlate(indexPlateName, indexListVersion);

        // RunIdentifier and RunId are copied as stored, so the "" written for null stays "". A
        // blank ExperimentName becomes null.
        var result = new RunUnitMetadata
        {
            Id = new RunUnitId(metadata.RunUnitMetadata.Id),
            RunIdentifier = metadata.RunIdentifier,
            ExperimentName = string.IsNullOrWhiteSpace(metadata.ExperimentName) ? null : metadata.ExperimentName,
            InstrumentType = metadata.InstrumentType.Parse(),
            PreProcessingRunTimestamp = metadata.PreProcessingRunTimestamp.ToDateTime(),
            CountsFileName = metadata.RunUnitMetadata.CountsFileName,
            LibraryNumber = metadata.LibraryMetadata.LibraryNumber,
            IndexPlate = indexPlate,
            EstimatedPanel = new EstimatedPanel(metadata.RunUnitMetadata.EstimatedPanel),
            RunId = metadata.Id,
            InstrumentId = metadata.InstrumentId,
            PreProcessingSoftware = new PreProcessingSoftware(metadata.PreProcessingName, metadata.PreProcessingVersion),
            MatchedCounts = metadata.RunUnitMetadata.MatchedCounts,
            Reads = metadata.LibraryMetadata.Reads,
            IlluminaMetadata = string.IsNullOrWhiteSpace(metadata.FlowcellType) ? null : new IlluminaMetadata
            {
                FlowcellType = metadata.FlowcellType,
                FlowcellSide = metadata.FlowcellSide,
                SequencingRecipeName = metadata.SequencingRecipeName,
                ReadsPassedFilter = metadata.LibraryMetadata.ReadsPf,
                IlluminaLibraryId = metadata.IlluminaLibraryId
            },
            PreProcessingDataFormat = metadata.PreProcessingDataFormat,
            PreProcessingMethod = metadata.PreProcessingMethod
        };

        foreach (var (key, value) in metadata.Annotations)
        {
            // Add throws if the map somehow yields a key already present in the annotations.
            result.Annotations.Add(key, value);
        }

        return result;
    }

    private static IEnumerable<CountsRow> Into(this Proto.Counts counts)
    {
        // Lazy iterator over the parsed records. ReadCountsFile materializes it before its streams
        // close.
        foreach (var row in counts.Records)
        {
            yield return new CountsRow
            {
                SampleIndex = new SampleIndex(new WellIndex(row.SampleIndex)),
                ForwardBarcode = row.ForwardBarcode,
                Count = row.Counts
            };
        }
    }

    #endregion
}
