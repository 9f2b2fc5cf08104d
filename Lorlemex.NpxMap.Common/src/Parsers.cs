/*
 * Turns files on disk into domain objects: NGS run folders, zipped run folders, counts tables and
 * plate layouts, plus sample ids. Both run-folder parsers locate run_metadata.json, read its text
 * and ask ParseRunMetadataVersion for the schema version. They then pick the matching versioned
 * deserializer, each of which uses Serializer.DefaultOptions with unknown JSON members skipped.
 * Counts and plate layouts are read as semicolon-delimited CSV with invariant culture through
 * CsvHelper class maps. Plate-layout read errors are rewrapped as PlateLayoutException with a
 * message naming the file.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json;
using CsvHelper;
using CsvHelper.Configuration;

namespace Lorlemex.NpxMap.Common;

public static class Parsers {

  public static NgsRunFolder ParseRunFolder(string folderPath) {
    // The checks run in order: first the folder, then the metadata file, each failing with
    // NgsRunParseException. An unknown version instead gives ExploreException.
    if (!Directory.Exists(folderPath))
      throw new NgsRunParseException($"Ngs run folder {folderPath} does not exist");

    var metadataPath = Path.Join(folderPath, "run_metadata.json");
    var file = new FileInfo(metadataPath);
    if (!file.Exists)
      throw new NgsRunParseException(
        $"Run metadata for ngs runs folder {folderPath} does not exist");

    string content = File.ReadAllText(metadataPath);

    var version = ParseRunMetadataVersion(content);
    return version switch {
      1 => new NgsRunFolder(folderPath, ParseRunMetadataV1(content)),
      2 => new NgsRunFolder(folderPath, ParseRunMetadataV2(content)),
      3 => new NgsRunFolder(folderPath, ParseRunMetadataV3(content)),
      4 => new NgsRunFolder(folderPath, ParseRunMetadataV4(content)),
      5 => new NgsRunFolder(folderPath, ParseRunMetadataV5(content)),
      _ => throw new ExploreException($"Tried to parse unsupported run metadata version {version}")
    };
  }

  public static NgsRunFolderZipped ParseZippedRunFolder(string zipFilePath) {
    if (!File.Exists(zipFilePath))
      throw new NgsRunParseException(
        $"Zipped ngs run folder {zipFilePath} does not exist");

    using var archive = ZipFile.OpenRead(zipFilePath);
    // Any entry whose full path ends with run_metadata.json counts, at any depth, and exactly one
    // must exist.
    var entry = archive.Entries.Where(x => x.FullName.EndsWith("run_metadata.json"))
                       .ToList();
    if (entry.Count == 0)
      throw new NgsRunParseException(
        $"Found no run metadata for zipped ngs runs folder {zipFilePath}");

    if (entry.Count > 1)
      throw new NgsRunParseException(
        $"Found multiple run metadata in zipped ngs runs folder {zipFilePath}");

    var metadata = entry[0];
    // Keeps the path up to the metadata file name, e.g. "run42/run_metadata.json" gives "run42/",
    // while an entry at the archive root gives an empty prefix.
    var runFolderPath = metadata.FullName.Substring(
      0,
      metadata.FullName.LastIndexOf("run_metadata.json", StringComparison.Ordinal));

    // The entry stream is valid only while the archive is open, and the using declarations keep it
    // open until the method returns.
    using var stream = metadata.Open();
    using var reader = new StreamReader(stream, Encoding.Default);

    var content = reader.ReadToEnd();
    var version = ParseRunMetadataVersion(content);

    return version switch {
      1 => new NgsRunFolderZipped(runFolderPath, zipFilePath, ParseRunMetadataV1(content)),
      2 => new NgsRunFolderZipped(runFolderPath, zipFilePath, ParseRunMetadataV2(content)),
      3 => new NgsRunFolderZipped(runFolderPath, zipFilePath, ParseRunMetadataV3(content)),
      4 => new NgsRunFolderZipped(runFolderPath, zipFilePath, ParseRunMetadataV4(content)),
      5 => new NgsRunFolderZipped(runFolderPath, zipFilePath, ParseRunMetadataV5(content)),
      _ => throw new ExploreException($"Tried to parse unsupported run metadata version {version}")
    };
  }

  private static int ParseRunMetadataVersion(string content) {
    using JsonDocument document = JsonDocument.Parse(content);
    JsonElement root = document.RootElement;

    // A non-numeric version value makes GetInt32 throw InvalidOperationException.
    return root.TryGetProperty("version", out JsonElement versionElement)
      ? versionElement.GetInt32()
      : 1; // V1.0 run metadata contains no "version" property
  }

  private static RunMetadataV1Dto ParseRunMetadataV1(string content) {
    // A JSON literal null deserializes to null and becomes NgsRunParseException, while malformed
    // JSON throws from the serializer itself.
    return JsonSerializer.Deserialize<RunMetadataV1Dto>(content, Serializer.DefaultOptions(true))
           ?? throw new NgsRunParseException("Could not parse run_metadata json (version 1)");
  }

  private static RunMetadataV2Dto ParseRunMetadataV2(string content) {
    return JsonSerializer.Deserialize<RunMetadataV2Dto>(content, Serializer.DefaultOptions(true))
           ?? throw new NgsRunParseException("Could not parse run_metadata json (version 2)");
  }

  private static RunMetadataV2Dto ParseRunMetadataV3(string content) {
    // Version 3 is read into the same V2 DTO, so versions 2 and 3 share one shape.
    return JsonSerializer.Deserialize<RunMetadataV2Dto>(content, Serializer.DefaultOptions(true))
           ?? throw new NgsRunParseException("Could not parse run_metadata json (version 3)");
  }

  private static RunMetadataV4Dto ParseRunMetadataV4(string content) {
    return JsonSerializer.Deserialize<RunMetadataV4Dto>(content, Serializer.DefaultOptions(true))
           ?? throw new NgsRunParseException("Could not parse run_metadata json (version 4)");
  }

  private static RunMetadataV5Dto ParseRunMetadataV5(string content) {
    return JsonSerializer.Deserialize<RunMetadataV5Dto>(content, Serializer.DefaultOptions(true))
           ?? throw new NgsRunParseException("Could not parse run_metadata json (version 5)");
  }

  public static CountsData ParseCounts(string filename) {
    return ParseCounts(new StreamReader(filename));
  }

  public static CountsData ParseCounts(StreamReader reader) {
    // Header names come from CountsRecordMap, and each record is converted with ToCountsRow before
    // CountsData receives the sequence.
    var csvConfiguration = new CsvConfiguration(CultureInfo.InvariantCulture) {
      Delimiter = ";"
    };
    using var csv = new CsvReader(reader, csvConfiguration);
    csv.Context.RegisterClassMap<CountsRecordMap>();
    var results = csv.GetRecords<CountsRecord>().Select(x => x.ToCountsRow());
    return new CountsData(results);
  }

  internal static CountsData ParseCountsData(string content) {
    var csvConfiguration = new CsvConfiguration(CultureInfo.InvariantCulture) {
      Delimiter = ";"
    };
    // Same parsing as ParseCounts, but from in-memory text.
    using var reader = new StringReader(content);
    using var csv = new CsvReader(reader, csvConfiguration);
    csv.Context.RegisterClassMap<CountsRecordMap>();
    var results = csv.GetRecords<CountsRecord>().Select(x => x.ToCountsRow());
    return new CountsData(results);
  }

  public static PlateLayoutResult ParsePlateLayout(string file, PlateId? name = null,
                                                   PlateMetaData? plateMetaData = null) {
    // Without a name, the plate id is the file name minus its extension, e.g. "layouts/P1.csv"
    // gives P1.
    var layout = new PlateLayout(name ?? new PlateId(Path.GetFileNameWithoutExtension(file)),
                                 ParsePlateLayoutWells(file), plateMetaData);
    // Validation problems are returned alongside the layout rather than thrown.
    return new PlateLayoutResult(layout, layout.Validate());
  }

  private static List<Well> ParsePlateLayoutWells(string file) {
    // Catch order matters: FileNotFoundException must come before the IOException handler, since
    // it derives from IOException. The final catch-all turns any other failure into a
    // PlateLayoutException that carries only the original message.
    try {
      CsvConfiguration config = new CsvConfiguration(CultureInfo.InvariantCulture) { Delimiter = ";" };
      using StreamReader reader = new StreamReader(file);
      using CsvReader csv = new CsvReader(reader, config);
      csv.Context.RegisterClassMap<WellRecordMap>();

      List<Well> result = new List<Well>();
      // Records are copied into the list inside the try, so CsvHelper errors raised while reading
      // surface here and are translated below.
      result.AddRange(csv.GetRecords<WellRecord>().Select(x => (Well)x));

      return result;
    } catch (HeaderValidationException) {
      throw new PlateLayoutException($"PlateLayout {file} does not have a valid header");
    } catch (ReaderException) {
      throw new PlateLayoutException($"PlateLayout {file} has invalid format");
    } catch (FileNotFoundException) {
      throw new PlateLayoutException($"Plate layout file {file} not found");
    } catch (IOException e) {
      // An IOException that mentions another process gets a plainer message, and any other
      // IOException is kept as the inner exception.
      if (e.Message.Contains("used by another process")) {
        throw new PlateLayoutException($"Plate layout file {file} cannot be opened because it is being used by another application");
      } else {
        throw new PlateLayoutException($"Failed to parsed plate layout {file}", e);
      }
    } catch (Exception e) {
      throw new PlateLayoutException(e.Message);
    }
  }

  public static SampleId ParseSampleId(string? sampleId, SampleType sampleType, string wellId) {
    // Converts the enum to screaming-snake-case text so it can be compared with "NOT_USED" and
    // "EMPTY".
    return ParseSampleId(sampleId, sampleType.ToScreamingSnakeCase(), wellId);
  }

  internal static SampleId ParseSampleId(string? sampleId, string sampleType, string wellId) {
    // An id is generated only for a blank id on a NOT_USED or EMPTY well, e.g. (null, "EMPTY",
    // "A1") gives "EMPTY-A1-" plus a number from a new Guid's hash, which differs on each call.
    var generateSampleId =
      string.IsNullOrWhiteSpace(sampleId) && (sampleType == "NOT_USED" || sampleType == "EMPTY");
    return generateSampleId
      ? new SampleId(string.Join("-", sampleType, wellId, Math.Abs(Guid.NewGuid().GetHashCode())))
      : new SampleId(sampleId ?? throw new ArgumentNullException(nameof(sampleId)));
  }
}
