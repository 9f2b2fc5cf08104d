/*
 * Writes analysis reports to PDF in a temporary folder and reads them back with PdfPig to check
 * the page count, the title and the page text. One report comes from the builder with project
 * information and no run units. The other is made directly from project and analysis data through
 * the internal constructor, to check the QC summary, the excluded assays and the bimodal note.
 * Page text is squashed without white space, so a check finds a phrase however the PDF split or
 * spaced its words.
 */
using System.Reflection;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Exports;
using Lorlemex.NpxMap.Exports.Pdf;
using Microsoft.Extensions.Logging.Abstractions;
using UglyToad.PdfPig;

namespace Lorlemex.NpxMap.Tests.Exports;

/// <summary>
/// The analysis report PDF is written and read back: its pages, document information and text.
/// </summary>
public class AnalysisReportPdfTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test gets its own folder. Dispose deletes
    /// that folder with its contents.
    /// </summary>
    private readonly string _dir = Directory.CreateTempSubdirectory("npx-report-").FullName;

    public void Dispose() => Directory.Delete(_dir, true);

    /// <summary>
    /// Text without white space, so a phrase matches however the PDF's words were placed.
    /// </summary>
    private static string Squash(string text) => string.Concat(text.Where(c => !char.IsWhiteSpace(c)));

    /// <summary>
    /// Yields one string per page in page order, so index 0 is the cover and ^1 is the last page. A
    /// page's words are joined with spaces and then squashed.
    /// </summary>
    private static List<string> PageTexts(PdfDocument pdf) =>
        pdf.GetPages().Select(page => Squash(string.Join(" ", page.GetWords().Select(word => word.Text)))).ToList();

    private string Save(AnalysisReport report)
    {
        // The same file name is used each time, which is harmless because the folder belongs to
        // this test instance.
        var file = Path.Combine(_dir, "report.pdf");
        new AnalysisReportPdfGenerator(report).SavePdfFile(file);
        return file;
    }

    [Fact]
    public void ReportFromTheBuilderIsWrittenAndReadBack()
    {
        var projectInformation = new ProjectInformationDto
        {
            ProjectName = new ProjectName("Plasma_study"),
            SampleMatrix = new SampleMatrix("EDTA plasma"),
            CustomerName = new Name("Ann Example"),
            CustomerEmail = new Email("ann@example.org"),
        };
        // The empty last argument gives the builder no run units to summarise.
        var report = new AnalysisReportBuilder(new PanelService(NullLogger<PanelService>.Instance), projectInformation,
            ProductType.ExploreHT, NormalizationType.PlateControl, []).Build();

        using var pdf = PdfDocument.Open(Save(report));

        // Even with nothing analysed, the report runs to six pages, from the cover to the
        // appendix.
        Assert.Equal(6, pdf.NumberOfPages);
        Assert.Equal("Analysis Report", pdf.Information.Title);
        var pages = PageTexts(pdf);
        foreach (var text in new[] { "Analysis Report", "Explore HT", "Project name", "Plasma_study", "Ann Example", "ann@example.org" })
            Assert.Contains(Squash(text), pages[0]);
        foreach (var text in new[] { "1. Project information", "Plate control normalization", "1.1 Sample type", "EDTA plasma" })
            Assert.Contains(Squash(text), pages[1]);
        var all = string.Concat(pages);
        // No run units: one Explore HT row with nothing counted.
        Assert.Contains(Squash("2.1 Quality control summary"), all);
        Assert.Contains(Squash("Explore HT 0 / 0"), all);
        // The expected text is built from SoftwareInformation.Current, so the check holds for
        // whatever version the build reports.
        Assert.Contains(Squash($"version {SoftwareInformation.Current.Version}"), all);
        // The excluded-assays appendix heading is on the last page even when no assay is listed.
        Assert.Contains(Squash("Appendix 1: Excluded assays"), pages[^1]);
        // The title is set in the embedded thin face (a DejaVu Sans ExtraLight stand-in).
        Assert.Contains(pdf.GetPage(1).Letters, letter => letter.FontName.Contains("ExtraLight"));
    }

    [Fact]
    public void ReportListsQcSummaryExcludedAndBimodalAssays()
    {
        var projectData = new AnalysisReport.ProjectData
        {
            ProjectName = new ProjectName("Cohort-B"),
            ProductType = ProductType.Explore3072,
        };
        var analysisData = new AnalysisReport.AnalysisData
        {
            NumberOfSamples = 48,
            NormalizationType = NormalizationType.Intensity,
            QcSummary =
            {
                [AnalysisReport.AnalysisReportPanel.Inflammation] = new AnalysisReport.QcSummaryData
                    { NumberOfSamples = 48, NumberOfPassedSamples = 45, NumberOfDatapoints = 1000, NumberOfPassedDatapoints = 920 },
            },
            ExcludedAssays =
            {
                new AnalysisReport.ExcludedAssay
                {
                    // The single excluded assay is later expected on the last page as one row:
                    // panel, block short name, UniProt id, assay name and Lorlemex id.
                    Panel = AnalysisReport.AnalysisReportPanel.Inflammation, Block = Block.B,
                    UniprotId = new UniprotId("P05231"), AssayName = new AssayName("IL6"), LorlemexId = new LorlemexId("OID20001"),
                },
            },
            AssaysWithBimodalDistribution = ["IL17A"],
        };
        // Reports are made by AnalysisReportBuilder; its constructor is internal.
        var report = (AnalysisReport)typeof(AnalysisReport)
            .GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance, [typeof(AnalysisReport.ProjectData), typeof(AnalysisReport.AnalysisData)])!
            .Invoke([projectData, analysisData]);

        using var pdf = PdfDocument.Open(Save(report));

        var pages = PageTexts(pdf);
        Assert.Contains(Squash("Explore 3072"), pages[0]);
        // The words come out as both labels followed by both values, so the expected phrase lists
        // them in that order.
        Assert.Contains(Squash("Number of samples Normalization method 48 Intensity normalization"), pages[1]);
        Assert.Contains(Squash("data for IL17A has been plate control normalized because this assay shows a natural bimodal distribution"), pages[1]);
        // A column name without spaces can be looked for directly, with no squashing.
        Assert.Contains("PCNormalizedNPX", pages[1]);
        var all = string.Concat(pages);
        // 45 of 48 samples is 93.75%, shown as 94; 920 of 1000 data points is 92%.
        Assert.Contains(Squash("Explore 384 Inflammation 45 / 48 94 92"), all);
        // The block is expected through ToShortName rather than as fixed text, so the check
        // follows that method.
        Assert.Contains(Squash($"Inflammation {Block.B.ToShortName()} P05231 IL6 OID20001"), pages[^1]);
    }
}
