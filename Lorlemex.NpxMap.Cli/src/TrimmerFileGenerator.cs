/*
 * Writes synthetic trimmer histogram CSVs and LibraryInfo XML in the folder layout of one run
 * (standard) or two runs (merge), and checks counts folders against counts derived from the same
 * sequence sets. Both sides enumerate GetHTSequenceSetsV2 and walk each set's indices and assays
 * in the same order, so the written rows and the expected table stay in step. Validation reads
 * semicolon-delimited counts files and run_metadata.json, none of which this class writes. The
 * only state shared by writing and validating is the two static barcode lists.
 */
using System.Globalization;
using CsvHelper;
using CsvHelper.Configuration;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.PreProcessing;

namespace Lorlemex.NpxMap.Cli;

public static class TrimmerFileGenerator
{
    /// <summary>
    /// The single barcode of the standard layout; it is also the first entry of the merge list.
    /// </summary>
    private static readonly List<UltimaBarcodeId> UltimaBarcodesStandard =
        [
            new UltimaBarcodeId("Z0025")
        ];

    /// <summary>
    /// Merge layout barcodes; on write each gets a folder per run, on validate each needs its own
    /// counts folder.
    /// </summary>
    private static readonly List<UltimaBarcodeId> UltimaBarcodesMerge =
        [
            new UltimaBarcodeId("Z0025"),
            new UltimaBarcodeId("Z0027")
        ];

    /// <summary>
    /// Writes one run: the LibraryInfo XML at the top of directoryInfo and one histogram CSV in a
    /// barcode subfolder, holding four rows per index and assay of every sequence set.
    /// </summary>
    public static void WriteStandard(DirectoryInfo directoryInfo)
    {
        Directory.CreateDirectory(directoryInfo.FullName);
        WriteLibraryInfo(directoryInfo, "AA8208", "400001", UltimaBarcodesStandard);
        var barcodesDir = Path.Join(directoryInfo.FullName, "403285-NA12878-Z0025-CTCGAGATTGATGAT");
        var outputFilename = Path.Join(Directory.CreateDirectory(barcodesDir).FullName, "Z0025-FBC_name-RBC_name-sample_index_name_hist.csv");
        using var fileStream = File.Create(outputFilename);
        using var writer = new StreamWriter(fileStream);
        writer.WriteLine("FBC_name,RBC_name,sample_index_name,count");
        foreach (var trimmerCount in CreateTrimmerCounts())
        {
            writer.WriteLine($"{trimmerCount.ForwardBarcodes},{trimmerCount.ReverseBarcodes},{trimmerCount.IndexBarcode},{trimmerCount.Count}");
        }
    }

    /// <summary>
    /// Writes two run folders, each with a LibraryInfo listing both merge barcodes and one
    /// histogram per barcode, so 2 × 2 = 4 CSVs with identical rows; each barcode's data thus
    /// appears once per run, which is why merge expectations are doubled.
    /// </summary>
    public static void WriteMerge(DirectoryInfo directoryInfo)
    {
        var runIds = new List<string> { "401234", "402345" };
        foreach (var runId in runIds)
        {
            var libraryInfoDir = Directory.CreateDirectory(Path.Join(directoryInfo.FullName, $"{runId}-20240608-1441"));
            WriteLibraryInfo(libraryInfoDir, "AA8208", runId, UltimaBarcodesMerge);
            
            foreach (var barcode in UltimaBarcodesMerge)
            {
                var barcodesDir = Path.Join(libraryInfoDir.FullName, $"{runId}-NA12878-{barcode}-CTCGAGATTGATGAT");
                var outputFilename = Path.Join(Directory.CreateDirectory(barcodesDir).FullName, $"{barcode}-FBC_name-RBC_name-sample_index_name_hist.csv");
                using var fileStream = File.Create(outputFilename);
                using var writer = new StreamWriter(fileStream);
                writer.WriteLine("FBC_name,RBC_name,sample_index_name,count");
                foreach (var trimmerCount in CreateTrimmerCounts())
                {
                    writer.WriteLine($"{trimmerCount.ForwardBarcodes},{trimmerCount.ReverseBarcodes},{trimmerCount.IndexBarcode},{trimmerCount.Count}");
                }
            }
        }
    }

    /// <summary>
    /// Treats directoryInfo itself as the counts folder, unlike ValidateMerge, which looks one
    /// level down.
    /// </summary>
    public static void ValidateStandard(DirectoryInfo directoryInfo)
    {
        ValidateCountsFolder(directoryInfo, UltimaBarcodesStandard.First(), false);
    }
    
    public static void ValidateMerge(DirectoryInfo directoryInfo)
    {
        var countFolders = directoryInfo.GetDirectories();
        var countFolderNames = countFolders.Select(f => f.Name).ToList();

        // Folders are checked and validated barcode by barcode, so the first barcode's files are
        // fully validated before the second barcode's folder is looked for.
        foreach (var barcode in UltimaBarcodesMerge)
        {
            if (!countFolderNames.Contains(barcode.Value))
            {
                throw new PreProcessingException($"counts folder {barcode} not found");
            }
            
            ValidateCountsFolder(countFolders.First(f => f.Name == barcode.Value), barcode, true);
        }
    }
    
    /// <summary>
    /// Requires run_metadata.json, then one counts file per sequence set, matched by name suffix,
    /// for example ending _Z0025_L1_P{plate}_Block_3.csv for assay set 3; each file must have as
    /// many rows as expected keys, and each row's count must match.
    /// </summary>
    private static void ValidateCountsFolder(DirectoryInfo countsFolder, UltimaBarcodeId barcode, bool merge)
    {
        var files = countsFolder.GetFiles();

        if (!files.Select(f => f.Name).Contains("run_metadata.json"))
        {
            throw new PreProcessingException($"No run_metadata.json found in {countsFolder.FullName}");
        }

        foreach (var sequenceSet in GetHTSequenceSetsV2())
        {
            // FirstOrDefault takes the first matching file if several share the suffix.
            var countsFile = files.FirstOrDefault(f => f.Name.EndsWith($"_{barcode}_L1_P{sequenceSet.IndexPlate.ToShortName()}_Block_{sequenceSet.AssayBarcodeSet.Value}.csv"));
            if (countsFile == null)
            {
                throw new PreProcessingException($"Counts file for index plate {sequenceSet.IndexPlate.ToShortName()} and Block_{sequenceSet.AssayBarcodeSet.Value}  not found");
            }
            
            // Counts files are semicolon-delimited, unlike the comma-separated histograms this
            // class writes.
            var config = new CsvConfiguration(CultureInfo.InvariantCulture) { Delimiter = ";" };
            using var stream = new StreamReader(countsFile.FullName);
            using var csv = new CsvReader(stream, config, false);
            csv.Context.RegisterClassMap<CountsRecordMap>();

            var actualCountRecords = csv.GetRecords<CountsRecord>().ToList();
            var expectedCounts = CreateExpectedCounts(sequenceSet, merge);
            // Comparing row totals first reports a missing or extra row before any per-row
            // mismatch.
            if (actualCountRecords.Count != expectedCounts.Count)
            {
                throw new PreProcessingException($"Not the same number of rows in counts file {countsFile.Name}. Expected: {expectedCounts.Count}, Actual: {actualCountRecords.Count}");
            }
            
            foreach (var r in actualCountRecords)
            {
                // Null columns become empty barcodes so a key can still be built; the lookup below
                // depends on BarcodeRecord equality.
                var barcodeRecord = new BarcodeRecord
                {
                    ForwardBarcode = new ForwardBarcode(r.ForwardBarcode ?? ""),
                    ReverseBarcode = new ReverseBarcode(r.ReverseBarcode ?? ""),
                    IndexBarcode = new IndexBarcode(r.SampleIndex ?? "")
                };

                // A row whose barcode combination is not among the expected keys makes the indexer
                // throw KeyNotFoundException, not PreProcessingException.
                if (expectedCounts[barcodeRecord] != r.Count)
                {
                    throw new PreProcessingException($"Counts differ for row {r.ForwardBarcode}, {r.SampleIndex}. Expected: {expectedCounts[barcodeRecord]}, Actual: {r.Count}");
                }
            }
        }

    }

    /// <summary>
    /// Builds the XML as plain text with one Sample element per barcode, all with the same sample
    /// id and index sequence, and writes it as {runId}_LibraryInfo.xml; the rest is fixed text with
    /// the run id and pool inserted.
    /// </summary>
    private static void WriteLibraryInfo(DirectoryInfo directoryInfo, string libraryPool, string runId, IEnumerable<UltimaBarcodeId> barcodeIds)
    {
        var barcodes = "";
        foreach (var ultimaBarcodeId in barcodeIds)
        {
            barcodes += $"        <Sample Id='Lorlemex_Pool1@CL11425' Index_Label='{ultimaBarcodeId}' Index_Sequence='CTGCCGAGCAGCATGAT'>\n            <Attribute Name='application_type' Value='lorlemex_explore_HT' />\n        </Sample>\n";
        }
        var outputFilename = Path.Join(directoryInfo.FullName, $"{runId}_LibraryInfo.xml");
        using var fileStream = File.Create(outputFilename);
        using var writer = new StreamWriter(fileStream);
        writer.Write($"\n<SampleInfo RunId='{runId}' Library_Pool='{libraryPool}'>\n    <Attributes>\n        <Attribute Name='destinationTag' Value='ultima' />\n        <Attribute Name='CR0ID' Value='lorlemex_ht1' />\n    </Attributes>\n    <Samples>\n{barcodes}\n    </Samples>\n    <Sequencing />\n    <Analysis_Recipe Name='Other' />Details: {runId} - APPs - CL11425 - CL11426 [500pM](244.81B) on  - INT - Lorlemex dePCR, Tmix Remix, APL 5.2.2.2 Testing -  -  - PEB08071842 - AMP213071942 - SQM408752 | Sample ID: AMP213071942 | Input Beads (B): 51 (98.31%) | FinalQC MFI: 5388 | Spiked in 1B AA4608, Preserve runs\n</SampleInfo>\n    ");
    }

    /// <summary>
    /// Sixteen sets: assay barcode sets 1 to 8 under index barcode set 3, then the same eight under
    /// set 4. A new sequence is built on each call, and both writer and validator rely on this
    /// order and content.
    /// </summary>
    private static IEnumerable<SequenceSet> GetHTSequenceSetsV2()
    {
        return
        [
            new SequenceSet(ProductType.ExploreHT, new AssayBarcodeSet(1), new IndexBarcodeSet(3)),
            new SequenceSet(ProductType.ExploreHT, new AssayBarcodeSet(2), new IndexBarcodeSet(3)),
            new SequenceSet(ProductType.ExploreHT, new AssayBarcodeSet(3), new IndexBarcodeSet(3)),
            new SequenceSet(ProductType.ExploreHT, new AssayBarcodeSet(4), new IndexBarcodeSet(3)),
            new SequenceSet(ProductType.ExploreHT, new AssayBarcodeSet(5), new IndexBarcodeSet(3)),
            new SequenceSet(ProductType.ExploreHT, new AssayBarcodeSet(6), new IndexBarcodeSet(3)),
            new SequenceSet(ProductType.ExploreHT, new AssayBarcodeSet(7), new IndexBarcodeSet(3)),
            new SequenceSet(ProductType.ExploreHT, new AssayBarcodeSet(8), new IndexBarcodeSet(3)),
            
            new SequenceSet(ProductType.ExploreHT, new AssayBarcodeSet(1), new IndexBarcodeSet(4)),
            new SequenceSet(ProductType.ExploreHT, new AssayBarcodeSet(2), new IndexBarcodeSet(4)),
            new SequenceSet(ProductType.ExploreHT, new AssayBarcodeSet(3), new IndexBarcodeSet(4)),
            new SequenceSet(ProductType.ExploreHT, new AssayBarcodeSet(4), new IndexBarcodeSet(4)),
            new SequenceSet(ProductType.ExploreHT, new AssayBarcodeSet(5), new IndexBarcodeSet(4)),
            new SequenceSet(ProductType.ExploreHT, new AssayBarcodeSet(6), new IndexBarcodeSet(4)),
            new SequenceSet(ProductType.ExploreHT, new AssayBarcodeSet(7), new IndexBarcodeSet(4)),
            new SequenceSet(ProductType.ExploreHT, new AssayBarcodeSet(8), new IndexBarcodeSet(4))
        ];
    }

    /// <summary>
    /// One histogram row; the barcode strings may hold several barcodes joined by '+'.
    /// </summary>
    public struct TrimmerCount
    {
        public string ForwardBarcodes { get; set; }
        public string ReverseBarcodes { get; set; }
        public string IndexBarcode { get; set; }
        public int Count { get; init; }
    }

    /// <summary>
    /// For each set, index and assay i, adds four rows: (F, R) and (F, R+R2+R3) with the assay-type
    /// count (Control 20, Assay or product-specific 1000, otherwise 0), then (F+F2, R+R2+R3) and
    /// (F, R2+R3) with 11111, where F and R come from assay i and F2, R2, R3 from the two
    /// neighbours chosen below.
    /// </summary>
    private static List<TrimmerCount> CreateTrimmerCounts()
    {
        var trimmerCounts = new List<TrimmerCount>();
        foreach (var sequenceSet in GetHTSequenceSetsV2())
        {
            foreach (var index in sequenceSet.GetIndices())
            {
                var assays = sequenceSet.GetAllAssays().ToList();
                foreach (var (value, i) in assays.Select((value, i) => ( value, i )))
                {
                    var sample = value;
                    // Picks neighbours i+1 and i+2 while i ≤ Count − 4, otherwise wraps to assays
                    // 1 and 2: with 10 assays, i = 6 uses 7 and 8 and i = 7 uses 1 and 2. Fewer
                    // than three assays would index past the end.
                    var thirdIndex = i > assays.Count - 4 ? 0 : i;
                    
                    var count = sample.AssayType switch
                    {
                        AssayType.Control => 20,
                        AssayType.Assay => 1000,
                        AssayType.ProductSpecificSequence => 1000,
                        _ => 0
                    };
                    
                    var sample2 = assays[thirdIndex + 1];
                    var sample3 = assays[thirdIndex + 2];
                    
                    trimmerCounts.Add(new TrimmerCount
                    {
                        ForwardBarcodes = sample.ForwardBarcode.ToString(),
                        ReverseBarcodes = sample.ReverseBarcode.ToString(),
                        IndexBarcode = index.IndexBarcode.ToString(),
                        Count = count
                    });
                    trimmerCounts.Add(new TrimmerCount
                    {
                        ForwardBarcodes = sample.ForwardBarcode.ToString(),
                        ReverseBarcodes = $"{sample.ReverseBarcode}+{sample2.ReverseBarcode}+{sample3.ReverseBarcode}",
                        IndexBarcode = index.IndexBarcode.ToString(),
                        Count = count
                    });
                    trimmerCounts.Add(new TrimmerCount
                    {
                        ForwardBarcodes = $"{sample.ForwardBarcode}+{sample2.ForwardBarcode}",
                        ReverseBarcodes = $"{sample.ReverseBarcode}+{sample2.ReverseBarcode}+{sample3.ReverseBarcode}",
                        IndexBarcode = index.IndexBarcode.ToString(),
                        Count = 11111
                    });
                    trimmerCounts.Add(new TrimmerCount
                    {
                        ForwardBarcodes = sample.ForwardBarcode.ToString(),
                        ReverseBarcodes = $"{sample2.ReverseBarcode}+{sample3.ReverseBarcode}",
                        IndexBarcode = index.IndexBarcode.ToString(),
                        Count = 11111
                    });
                }
            }
        }
        return trimmerCounts;
    }

    /// <summary>
    /// Builds one key (F, R, index) per index and assay, valued at twice the count of the first two
    /// written rows for that assay (Control 40, Assay or product-specific 2000), doubled again for
    /// merge, where two runs contribute; the 11111 rows have no key of their own.
    /// </summary>
    private static Dictionary<BarcodeRecord, int> CreateExpectedCounts(SequenceSet sequenceSet, bool merge)
    {
        var expectedCounts = new Dictionary<BarcodeRecord, int>();
        foreach (var index in sequenceSet.GetIndices())
        {
            var assays = sequenceSet.GetAllAssays().ToList();
            foreach (var (value, i) in assays.Select((value, i) => ( value, i )))
            {
                var sample = value;
                var thirdIndex = i > assays.Count - 4 ? 0 : i;
                
                var count = (sample.AssayType switch
                {
                    AssayType.Control => 40,
                    AssayType.Assay => 2000,
                    AssayType.ProductSpecificSequence => 2000,
                    _ => 0
                }) * (merge ? 2 : 1);
                
                var sample2 = assays[thirdIndex + 1];
                var sample3 = assays[thirdIndex + 2];
                // TryAdd keeps the first count when two assays or indices give the same key, so
                // the expected row total can be below indices × assays.
                expectedCounts.TryAdd(new BarcodeRecord
                {
                    ForwardBarcode = sample.ForwardBarcode,
                    ReverseBarcode = sample.ReverseBarcode,
                    IndexBarcode = index.IndexBarcode
                }, count);
            }
        }
        return expectedCounts;
    }
}
