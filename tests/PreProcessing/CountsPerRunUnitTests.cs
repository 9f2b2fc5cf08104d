/*
 * Runs pre-processing on input made inside the test: a gzipped FASTQ of 24-base reads, and trimmer
 * csv files. It then checks the counts csv files and run_metadata.json written to the output
 * folder. Each counts file has a header row plus one row for every index and assay of the set (96
 * indices here), with index, forward barcode, reverse barcode and count separated by semicolons.
 * The last test checks that trimmer data on index barcode set 1 is refused before any counts file
 * is written.
 */
using System.IO.Compression;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.PreProcessing;
using Microsoft.Extensions.Logging.Abstractions;

namespace Lorlemex.NpxMap.Tests.PreProcessing;

/// <summary>
/// Counts folders written from FASTQ and Ultima trimmer input made here: one counts file per run
/// unit, holding the counts of each index and assay.
/// </summary>
public sealed class CountsPerRunUnitTests : IDisposable
{
    private readonly DirectoryInfo _dir = Directory.CreateTempSubdirectory("preprocessing-");

    public void Dispose() => _dir.Delete(true);

    /// <summary>
    /// Formats a row the way a counts file holds it, so a test can look for that exact line.
    /// </summary>
    private static string Line(string sampleIndex, NpxMap.PreProcessing.Assay assay, int count) =>
        $"{sampleIndex};{assay.ForwardBarcode};{assay.ReverseBarcode};{count}";

    [Fact]
    public async Task FastqCountsAreWrittenPerDetectedRunUnit()
    {
        // 1000 reads of a control for one sample of index plate 2 detect that run unit only; the
        // panel stays undetermined (NA) as no detection assay stands out.
        var set = new SequenceSet(ProductType.Explore3072, new AssayBarcodeSet(1), new IndexBarcodeSet(2));
        var index = set.GetIndices().First();
        var control = set.GetControlAssays().First();
        var assay = set.GetAssays().First();
        // The reads are 1000 of a control and 3 of an assay, both with the first index, followed
        // by one more 24-base read.
        var reads = Enumerable.Repeat(new Sequence24(control.ForwardSequence, control.ReverseSequence, index.IndexSequence).Value, 1000)
            .Concat(Enumerable.Repeat(new Sequence24(assay.ForwardSequence, assay.ReverseSequence, index.IndexSequence).Value, 3))
            .Append("ACGTACGTACGTACGTACGTACGT");
        var fastq = new FileInfo(Path.Join(_dir.FullName, "run.fastq.gz"));
        await using (var writer = new StreamWriter(new GZipStream(fastq.Create(), CompressionLevel.Fastest)))
        {
            foreach (var read in reads)
            {
                // Each FASTQ record has four lines: a header, the sequence, a plus line and a
                // quality string as long as the read.
                await writer.WriteAsync($"@r\n{read}\n+\n{new string('F', read.Length)}\n");
            }
        }

        var definition = new FastqDefinition
        {
            InputType = FastqInputType.FastqFiles,
            FastqFiles = [fastq],
            ProductType = ProductType.Explore3072,
            InstrumentId = "NA",
            InstrumentType = InstrumentType.NovaSeqX,
            ExperimentName = "test",
            UniqueRunIdentifier = new RunIdentifier("RUN123"),
        };
        var output = _dir.CreateSubdirectory("out");
        await new FastqRun(NullLogger.Instance, "log.txt", definition, output, CancellationToken.None).ProcessRun();

        // The run writes a single subfolder into the output folder.
        var countsFolder = output.GetDirectories().Single();
        var file = countsFolder.GetFiles("counts_*.csv").Single();
        // The file name ends with the run identifier, lane 1, index plate 2 and NA for the panel.
        Assert.EndsWith("_RUN123_L1_P2_NA.csv", file.Name);
        Assert.True(File.Exists(Path.Join(countsFolder.FullName, "run_metadata.json")));

        var rows = File.ReadAllLines(file.FullName);
        // Pairs that were never read still get a row, which makes 96 rows per assay plus the
        // header.
        Assert.Equal(96 * set.GetAllAssays().Count() + 1, rows.Length);
        Assert.Contains(Line(index.IndexBarcode.ToString(), control, 1000), rows);
        Assert.Contains(Line(index.IndexBarcode.ToString(), assay, 3), rows);
        Assert.Contains(Line(set.GetIndices().Last().IndexBarcode.ToString(), assay, 1), rows);
    }

    [Fact]
    public void UltimaCountsAreSummedPerRunUnitOverMergedFiles()
    {
        var set = new SequenceSet(ProductType.ExploreHT, new AssayBarcodeSet(3), new IndexBarcodeSet(4));
        var index = set.GetIndices().First();
        var assays = set.GetAllAssays().Take(2).ToList();
        // The two files hold counts of 120 and 80 for the same index. In each file, the first data
        // row has one forward barcode and two reverse barcodes joined by '+', and the second row
        // has two of each.
        var files = new[] { 120, 80 }.Select((count, i) =>
        {
            var file = new FileInfo(Path.Join(_dir.FullName, $"Z0025-{i}.csv"));
            File.WriteAllLines(file.FullName,
            [
                "FBC_name,RBC_name,sample_index_name,count",
                $"{assays[0].ForwardBarcode},{assays[0].ReverseBarcode}+{assays[1].ReverseBarcode},{index.IndexBarcode},{count}",
                $"{assays[0].ForwardBarcode}+{assays[1].ForwardBarcode},{assays[0].ReverseBarcode}+{assays[1].ReverseBarcode},{index.IndexBarcode},5",
            ]);
            return file;
        }).ToList();
        var output = _dir.CreateSubdirectory("out");

        new UltimaTrimmerFile(files, new UltimaBarcodeId("Z0025"), new RunIdentifier("run_folder"), "Z0025", "NA", NullLogger.Instance)
            .CreateCounts(output.FullName);

        var countsFiles = output.GetFiles("counts_*.csv");
        // One trimmer input yields sixteen counts files; the test reads the block 3 file by its
        // name.
        Assert.Equal(16, countsFiles.Length);
        var rows = File.ReadAllLines(countsFiles.Single(f => f.Name.EndsWith("_Z0025_L1_PB_Block_3.csv")).FullName);
        Assert.Equal(96 * set.GetAllAssays().Count() + 1, rows.Length);
        // 120 + 80 = 200 go to the first assay. The rows with two forward barcodes add nothing,
        // which is why the second assay stays at 0 and matchedCounts is 200, not 210.
        Assert.Contains(Line(index.IndexBarcode.ToString(), assays[0], 200), rows);
        Assert.Contains(Line(index.IndexBarcode.ToString(), assays[1], 0), rows);
        var metadata = File.ReadAllText(Path.Join(output.FullName, "run_metadata.json"));
        Assert.Contains("\"runIdentifier\": \"run_folder\"", metadata);
        Assert.Contains("\"matchedCounts\": 200", metadata);
    }

    [Fact]
    public void UltimaDataOfTheOldSampleIndexVersionIsRejected()
    {
        var set = new SequenceSet(ProductType.ExploreHT, new AssayBarcodeSet(1), new IndexBarcodeSet(1));
        var assay = set.GetAssays().First();
        var file = new FileInfo(Path.Join(_dir.FullName, "Z0025.csv"));
        File.WriteAllLines(file.FullName,
        [
            "FBC_name,RBC_name,sample_index_name,count",
            $"{assay.ForwardBarcode},{assay.ReverseBarcode},{set.GetIndices().First().IndexBarcode},10",
        ]);

        // This set uses index barcode set 1, where the earlier test used set 4.
        var trimmerFile = new UltimaTrimmerFile(file, new UltimaBarcodeId("Z0025"), new RunIdentifier("run_folder"), "Z0025", "NA", NullLogger.Instance);

        Assert.Throws<PreProcessingException>(() => trimmerFile.CreateCounts(_dir.FullName));
        // The failure leaves no counts file in the folder.
        Assert.Empty(_dir.GetFiles("counts_*.csv"));
    }
}
