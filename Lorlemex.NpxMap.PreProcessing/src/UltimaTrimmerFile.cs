/*
 * Turns one or two trimmer histogram CSV files for a single barcode into counts files and a
 * run_metadata.json. CreateCounts reads every file into one dictionary keyed by forward, reverse
 * and index barcode, summing counts for the same key across files. It then checks that the sample
 * indexes belong to a supported index version. Finally it writes one counts file per fixed
 * sequence set, plus the metadata. Rows whose forward and reverse barcodes share no single assay
 * are dropped while reading.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using CsvHelper;
using CsvHelper.Configuration;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.PreProcessing;

public partial class UltimaTrimmerFile
{
    /// <summary>
    /// Holds one file for a standard run and two for a merge; the order only affects the log line
    /// that names them.
    /// </summary>
    private readonly IEnumerable<FileInfo> _filePaths;
    private readonly UltimaBarcodeId _ultimaBarcode;
    private readonly RunIdentifier _runIdentifier;
    private readonly string _experimentName;
    private readonly string _instrumentId;
    private readonly ILogger _logger;
    /// <summary>
    /// Receives the running total of matched counts after each counts file is written.
    /// </summary>
    private Action<long>? UpdateProgress { get; }

    public UltimaTrimmerFile(FileInfo filePath, UltimaBarcodeId ultimaBarcode, RunIdentifier runIdentifier,
        string experimentName, string instrumentId, ILogger logger, Action<long>? updateProgress = null)
    {
        _filePaths = new[] { filePath };
        _ultimaBarcode = ultimaBarcode;
        _runIdentifier = runIdentifier;
        _experimentName = experimentName;
        _instrumentId = instrumentId;
        _logger = logger;
        UpdateProgress = updateProgress;
    }

    public UltimaTrimmerFile(IEnumerable<FileInfo> filePath, UltimaBarcodeId ultimaBarcode, RunIdentifier runIdentifier,
        string experimentName, string instrumentId, ILogger logger, Action<long>? updateProgress = null)
    {
        _filePaths = filePath;
        _ultimaBarcode = ultimaBarcode;
        _runIdentifier = runIdentifier;
        _experimentName = experimentName;
        _instrumentId = instrumentId;
        _logger = logger;
        UpdateProgress = updateProgress;
    }

    public void CreateCounts(string outputPath)
    {
        var barcodeRecordCounts = ReadAndFilterTrimmerFile();
        // The detected version is only logged, but detection throws when version 5 indexes do not
        // dominate, which stops the run before any output file is created.
        var libraryVersion = DetectIndexPlateVersion(barcodeRecordCounts);
        _logger.LogInformation("Detected sample index version {IndexVersion}", libraryVersion);
        CollectCountsAndWriteCountsFiles(barcodeRecordCounts, outputPath);
    }

    /// <summary>
    /// Writes one counts file per version 2 Explore HT sequence set straight into the output folder,
    /// with a row per index and assay holding its trimmer count (0 when not seen), then
    /// run_metadata.json beside them.
    /// </summary>
    private void CollectCountsAndWriteCountsFiles(Dictionary<BarcodeRecord, int> barcodeRecordCounts, string outputPath)
    {
        Directory.CreateDirectory(outputPath);
        // Taken once so every counts file from this call carries the same UTC date in its name.
        string assessedOn = DateTime.UtcNow.Date.ToString("yyyy-MM-dd");
        var runMetadata = new RunMetadataV5Dto
        {
            Version = 5,
            Id = Guid.NewGuid(),
            RunIdentifier = _runIdentifier.Value,
            InstrumentId = _instrumentId,
            InstrumentType = InstrumentType.UG100,
            ExperimentName = _experimentName,
            PreProcessingDataFormat = PreProcessingDataFormat.UltimaTrimmerHistogram.ToString(),
            PreProcessingMethod = (int)SequenceCorrection.None,
            Reads = 0,
        };

        long totalMatchedCounts = 0;
        // The list holds 16 sets, assay sets 1 to 8 for each of index sets 3 and 4, so 16 counts
        // files are written.
        foreach (var sequenceSet in GetHTSequenceSetsV2())
        {
            string indexPlate = sequenceSet.IndexPlate.ToShortName();
            // Spaces in the panel name become underscores so the file name contains none.
            string assayLibrary = sequenceSet.AssayBarcodeSet.GetPanel(ProductType.ExploreHT).ToString().Replace(" ", "_");
            string countsFileName = $"counts_{assessedOn}_{_ultimaBarcode}_L1_P{indexPlate}_{assayLibrary}.csv";
            _logger.LogDebug("Writing counts file {CountsFileName}", countsFileName);

            long matchedCounts = 0;
            using (StreamWriter writer = new(File.Create(Path.Join(outputPath, countsFileName))))
            {
                writer.WriteLine("sample_index;forward_barcode;reverse_barcode;count");
                foreach (var index in sequenceSet.GetIndices())
                {
                    foreach (var assay in sequenceSet.GetAllAssays())
                    {
                        barcodeRecordCounts.TryGetValue(new BarcodeRecord(assay.ForwardBarcode, assay.ReverseBarcode, index.IndexBarcode), out var count);
                        // Only counts that land on a listed combination add up; dictionary entries
                        // for indices or assays outside these sets never reach any file.
                        matchedCounts += count;
                        writer.WriteLine($"{index.IndexBarcode};{assay.ForwardBarcode};{assay.ReverseBarcode};{count}");
                    }
                }
            }

            runMetadata.RunUnits.Add(new RunUnitMetadataV5Dto
            {
                Id = Guid.NewGuid(),
                CountsFileName = countsFileName,
                IndexPlateName = indexPlate,
                IndexListVersion = sequenceSet.IndexListVersion.Value,
                DetectedAssayLibrary = assayLibrary,
                IncludedDueToExpansion = false,
                MatchedCounts = matchedCounts
            });
            totalMatchedCounts += matchedCounts;
            // The callback sees cumulative totals, e.g. 100 after the first file and 250 after a
            // second file with 150, not per-file amounts.
            UpdateProgress?.Invoke(totalMatchedCounts);
        }

        _logger.LogDebug("Writing run metadata file {RunMetadata}", "run_metadata.json");
        // Serialized only after the loop, so RunUnits lists every counts file written above.
        var json = System.Text.Json.JsonSerializer.Serialize(runMetadata, Serializer.DefaultOptions(true));
        using StreamWriter runMetaDataWriter = new(File.Create(Path.Join(outputPath, "run_metadata.json")));
        runMetaDataWriter.WriteLine(json);
    }

    private Dictionary<BarcodeRecord, int> ReadAndFilterTrimmerFile()
    {
        Dictionary<BarcodeRecord, int> filteredRecordsCounts = new();
        // These counters are not reset per file, so the log lines after a second file report
        // totals over both files.
        var removed = 0;
        var count = 0;
        
        // Header names are matched through TrimmerRecordMap, and invariant culture keeps the count
        // column parsed the same on every machine.
        var config = new CsvConfiguration(CultureInfo.InvariantCulture)
        {
            Delimiter = ",",
        };
        if (_filePaths.Count() == 2)
        {
            _logger.LogInformation("Merging: {First} and {Second}", _filePaths.First().FullName, _filePaths.Skip(1).First().FullName);
        }
        foreach (var path in _filePaths)
        {
            _logger.LogInformation("Setting common barcode for file: {Filename}", path.FullName);
            using var reader = new StreamReader(path.FullName);
            using var csv = new CsvReader(reader, config, false);

            csv.Context.RegisterClassMap<TrimmerRecordMap>();
            foreach (var trimmerRecord in csv.GetRecords<TrimmerRecord>())
            {
                count++;
                if (TryGetMatchedBarcode(trimmerRecord, out var barcodeRecord))
                {
                    // Adding to an existing entry is how a merge sums the same barcode combination
                    // found in both files. Example: 40 in the first file and 60 in the second give
                    // 100.
                    filteredRecordsCounts[barcodeRecord.Value] = filteredRecordsCounts.TryGetValue(barcodeRecord.Value, out var existingCount)
                        ? existingCount + trimmerRecord.Count
                        : trimmerRecord.Count;
                }
                else
                {
                    removed++;
                }
            }
            
            _logger.LogDebug("{NumRows} rows detected", count);
            _logger.LogDebug("Removed {NumRows} rows due to invalid forward and reverse barcode combination", removed);
            _logger.LogInformation("Done setting common barcode");
        }

        return filteredRecordsCounts;
    }

    internal static bool TryGetMatchedBarcode(TrimmerRecord trimmerRecord, [NotNullWhen(true)] out BarcodeRecord? barcodeRecord)
    {
        barcodeRecord = null;
        
        // Each '+'-separated name loses its first two characters, leaving the part shared by its
        // forward and reverse forms.
        var forwardBarcodesAssayIndex = trimmerRecord.ForwardBarcodes.Split('+').Select(b =>
        {
            var temp = b.AsSpan();
            return temp[2..temp.Length].ToString();
        });
        var reverseBarcodesAssayIndex = trimmerRecord.ReverseBarcodes.Split('+').Select(b =>
        {
            var temp = b.AsSpan();
            return temp[2..temp.Length].ToString();
        });

        // Intersect yields distinct values, so a suffix repeated on one side still counts once.
        // Example: forward FB12+FB34 and reverse RB34 give the suffixes 12,34 and 34, which
        // intersect in 34 and become FB34 and RB34 with the row's sample index. No common suffix,
        // or two or more, returns false.
        var intersection = forwardBarcodesAssayIndex.Intersect(reverseBarcodesAssayIndex).ToList();
        if (intersection.Count == 1)
        {
            barcodeRecord = new BarcodeRecord
            {
                ForwardBarcode = new ForwardBarcode("FB" + intersection[0]),
                ReverseBarcode = new ReverseBarcode("RB" + intersection[0]),
                IndexBarcode = new IndexBarcode(trimmerRecord.SampleIndex)
            };
            return true;
        }
        return false;
    }

    internal static IndexListVersion DetectIndexPlateVersion(Dictionary<BarcodeRecord, int> records)
    {
        // BigInteger sums cannot overflow, however many int counts are added.
        var countVersion2 = new System.Numerics.BigInteger(0);
        var countVersion5 = new System.Numerics.BigInteger(0);

        foreach (var record in records)
        {
            // Indexes of any version other than 2 or 5 add to neither total.
            switch (record.Key.IndexBarcode.Version)
            {
                case 2:
                    countVersion2 += record.Value;
                    break;
                case 5:
                    countVersion5 += record.Value;
                    break;
            }
        }

        // Version 5 wins ties but must be nonzero. Example: a version 2 total of 10 and a version
        // 5 total of 30 give version 5; both at 0, or 30 against 10 the other way, throw.
        return countVersion5 >= countVersion2 && countVersion5 != 0
            ? new IndexListVersion(5)
            : throw new PreProcessingException("Detected unsupported sample index");
    }

    private static IEnumerable<SequenceSet> GetHTSequenceSetsV2()
    {
        return new List<SequenceSet>
        {
            new(ProductType.ExploreHT, new AssayBarcodeSet(1),  new IndexBarcodeSet(3)),
            new(ProductType.ExploreHT, new AssayBarcodeSet(2),  new IndexBarcodeSet(3)),
            new(ProductType.ExploreHT, new AssayBarcodeSet(3),  new IndexBarcodeSet(3)),
            new(ProductType.ExploreHT, new AssayBarcodeSet(4),  new IndexBarcodeSet(3)),
            new(ProductType.ExploreHT, new AssayBarcodeSet(5),  new IndexBarcodeSet(3)),
            new(ProductType.ExploreHT, new AssayBarcodeSet(6),  new IndexBarcodeSet(3)),
            new(ProductType.ExploreHT, new AssayBarcodeSet(7),  new IndexBarcodeSet(3)),
            new(ProductType.ExploreHT, new AssayBarcodeSet(8),  new IndexBarcodeSet(3)),
            new(ProductType.ExploreHT, new AssayBarcodeSet(1),  new IndexBarcodeSet(4)),
            new(ProductType.ExploreHT, new AssayBarcodeSet(2),  new IndexBarcodeSet(4)),
            new(ProductType.ExploreHT, new AssayBarcodeSet(3),  new IndexBarcodeSet(4)),
            new(ProductType.ExploreHT, new AssayBarcodeSet(4),  new IndexBarcodeSet(4)),
            new(ProductType.ExploreHT, new AssayBarcodeSet(5),  new IndexBarcodeSet(4)),
            new(ProductType.ExploreHT, new AssayBarcodeSet(6),  new IndexBarcodeSet(4)),
            new(ProductType.ExploreHT, new AssayBarcodeSet(7),  new IndexBarcodeSet(4)),
            new(ProductType.ExploreHT, new AssayBarcodeSet(8),  new IndexBarcodeSet(4)),
        };
    }
    
    /// <summary>
    /// Fields, not properties, filled from the CSV columns named in TrimmerRecordMap;
    /// ForwardBarcodes and ReverseBarcodes may list several names joined by '+'.
    /// </summary>
    public class TrimmerRecord
    {
        public required string ForwardBarcodes;
        public required string ReverseBarcodes;
        public required string SampleIndex;
        public required int Count;
    }

    public sealed class TrimmerRecordMap : ClassMap<TrimmerRecord>
    {
        public TrimmerRecordMap()
        {
            // These header names must match the CSV header row; CsvHelper fails the read when a
            // mapped column is missing.
            Map(m => m.ForwardBarcodes).Name("FBC_name");
            Map(m => m.ReverseBarcodes).Name("RBC_name");
            Map(m => m.SampleIndex).Name("sample_index_name");
            Map(m => m.Count).Name("count");
        }
    }
}
