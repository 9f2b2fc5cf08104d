/*
 * Writes the test run unit as NPX parquet with each export profile and as NPX csv, then reads the
 * files back. It compares the header with the columns ParquetFormat documents, counts the rows,
 * and checks chosen cells. ReadParquet, from PostProcessingFixture, is used here as a pair of
 * column names and rows of boxed values. The csv test writes both formats from one run unit and
 * compares a single data point cell by cell.
 */
using System.Reflection;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Exports;
using static Lorlemex.NpxMap.Tests.Cli.PostProcessingFixture;
using static Lorlemex.NpxMap.Tests.Exports.ExportTestData;

namespace Lorlemex.NpxMap.Tests.Exports;

/// <summary>
/// NPX files written from run unit data: parquet per export profile and csv, read back.
/// </summary>
public class NpxFileTests : IDisposable
{
    private readonly DirectoryInfo _dir = Directory.CreateTempSubdirectory("npx-export-");

    public void Dispose() => _dir.Delete(true);

    /// <summary>
    /// The columns ParquetFormat documents for a profile, in declaration order.
    /// </summary>
    internal static List<string> DocumentedColumns(ExportProfile profile) =>
        typeof(ParquetFormat).GetFields()
            .Where(f => f.GetCustomAttribute<ParquetDescriptionAttribute>()!.Profile <= profile)
            .Select(f => ((ParquetColumn)f.GetValue(null)!).Column.Name)
            .ToList();

    /// <summary>
    /// A field belongs to a profile when its attribute's profile is at or below it, so each
    /// profile's columns include those of the profiles before it.
    /// </summary>
    [Theory]
    [InlineData(ExportProfile.NPXFile, 24)]
    [InlineData(ExportProfile.ExtendedNPXFile, 30)]
    [InlineData(ExportProfile.CliDataExportFile, 48)]
    [InlineData(ExportProfile.CliDataExportFileInternal, 61)]
    public void Parquet_HasTheDocumentedColumnsAndOneRowPerAssayAndSample(ExportProfile profile, int columnCount)
    {
        var lot = Lot();
        var path = Path.Join(_dir.FullName, "NPX.parquet");

        new ParquetFile(ProjectMetadata(), PanelService(lot), [RunUnit(lot)]).WriteParquet(path, profile);

        var (columns, rows) = ReadParquet(path);
        // The lists are compared in order, so the file's columns must follow the order in which
        // ParquetFormat declares its fields.
        Assert.Equal(DocumentedColumns(profile), columns);
        // The fixed count fails even when ParquetFormat and the writer change together.
        Assert.Equal(columnCount, columns.Count);
        // every well type of the plate is exported (EMPTY would only come with the CLI profile)
        Assert.Equal(AssaysPerBlock * WellTypes.Length, rows.Count);

        // A11 in S2 is well 2, a sample, so its count is 1000 + 37 × 2 + 101 × 11 = 2185.
        var row = rows.First(r => (string)r[columns.IndexOf("Assay")] == "A11" && (string)r[columns.IndexOf("SampleID")] == "S2");
        Assert.Equal("SAMPLE", row[columns.IndexOf("SampleType")]);
        Assert.Equal("A2", row[columns.IndexOf("WellID")]);
        Assert.Equal("OID00011", row[columns.IndexOf("LorlemexID")]);
        Assert.Equal("Explore_HT", row[columns.IndexOf("Panel")]);
        Assert.Equal("1", row[columns.IndexOf("Block")]);
        Assert.Equal("assay", row[columns.IndexOf("AssayType")]);
        Assert.Equal(1000 + 37 * 2 + 101 * 11, row[columns.IndexOf("Count")]);
        Assert.Equal("D10001", row[columns.IndexOf("DataAnalysisRefID")]);
        Assert.Equal("Plate control", row[columns.IndexOf("Normalization")]);
        // Only finiteness is checked for NPX, not its value.
        Assert.True(double.IsFinite((double)row[columns.IndexOf("NPX")]));

        // the excluded assay is written with count 0, NaN NPX and EXCLUDED normalization
        var excluded = rows.First(r => (string)r[columns.IndexOf("Assay")] == "A14");
        // Counts were generated for A14, yet the file holds 0 for it.
        Assert.Equal(0, excluded[columns.IndexOf("Count")]);
        Assert.True(double.IsNaN((double)excluded[columns.IndexOf("NPX")]));
        Assert.Equal("EXCLUDED", excluded[columns.IndexOf("Normalization")]);
    }

    [Theory]
    [InlineData(ExportFileType.NpxCsv, ExportProfile.NPXFile)]
    [InlineData(ExportFileType.ExtendedNpxCsv, ExportProfile.ExtendedNPXFile)]
    public void Csv_HasTheDocumentedColumnsAndTheParquetRows(ExportFileType fileType, ExportProfile profile)
    {
        var lot = Lot();
        var runUnit = RunUnit(lot);
        var csvPath = Path.Join(_dir.FullName, "NPX.csv");
        var parquetPath = Path.Join(_dir.FullName, "NPX.parquet");

        var csv = new CsvFile([runUnit], NormalizationType.PlateControl, PanelService(lot), fileType);
        csv.Write(csvPath);
        new ParquetFile(ProjectMetadata(), PanelService(lot), [runUnit]).WriteParquet(parquetPath, profile);

        var lines = File.ReadAllLines(csvPath);
        var header = lines[0].Split(';').ToList();
        Assert.Equal(DocumentedColumns(profile), header);
        // The header line is left out of the count, which leaves 96 data lines.
        Assert.Equal(AssaysPerBlock * WellTypes.Length, lines.Length - 1);
        // The number of records the writer reports must match the lines it actually wrote.
        Assert.Equal(lines.Length - 1, csv.GetRecordsToBeWritten());

        // the same data point reads the same in both files
        var (columns, rows) = ReadParquet(parquetPath);
        var cells = lines.Skip(1).Select(l => l.Split(';')).First(c => c[header.IndexOf("Assay")] == "A11" && c[header.IndexOf("SampleID")] == "S2");
        var row = rows.First(r => (string)r[columns.IndexOf("Assay")] == "A11" && (string)r[columns.IndexOf("SampleID")] == "S2");
        foreach (var column in new[] { "SampleType", "WellID", "PlateID", "UniProt", "Panel", "Block", "Count", "Normalization", "AssayQC", "SampleQC" })
        {
            // Each parquet value is turned into text and must equal the csv cell; for example, the
            // count 2185 appears the same in both.
            Assert.Equal(Convert.ToString(row[columns.IndexOf(column)]), cells[header.IndexOf(column)]);
        }
        // NPX is compared to four decimals, with the csv value parsed in the invariant culture.
        Assert.Equal(Math.Round((double)row[columns.IndexOf("NPX")], 4), double.Parse(cells[header.IndexOf("NPX")], System.Globalization.CultureInfo.InvariantCulture), 4);
    }
}
