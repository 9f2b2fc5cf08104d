/*
 * Builds a multi-section PDF analysis report from an AnalysisReport with MigraDoc and writes it to
 * disk through PdfSharp. The constructor installs process-wide font resolvers and creates an empty
 * document; SavePdfFile then fills that document through CreateAnalysisReport, which calls the
 * section builders in a fixed order before rendering and saving. Most builders append their own
 * section to the shared _document, but the version information goes into whatever section is last
 * at that moment, which is the data output one. Text comes from resource strings and report
 * fields, with a not-applicable text for missing values and Unicode compatibility normalization
 * for free-text names and comments. Table columns are fractions of the page width less both side
 * margins.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using MigraDoc.DocumentObjectModel;
using MigraDoc.DocumentObjectModel.Shapes;
using MigraDoc.DocumentObjectModel.Tables;
using MigraDoc.Rendering;
using PdfSharp.Fonts;
using PdfSharp.Snippets.Font;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Exports.Pdf.Resources;
using static Lorlemex.NpxMap.Common.EnumExtensions;
using Document = MigraDoc.DocumentObjectModel.Document;

namespace Lorlemex.NpxMap.Exports.Pdf
{
    public class AnalysisReportPdfGenerator
    {
        /// <summary>
        /// Name of the paragraph style that AddBulletPoint applies; the bullet style definition is
        /// added to the document by name before any section uses it.
        /// </summary>
        private const string BulletListStyle = "BulletList";

        private const string StringWithWhiteSpace = " ";

        /// <summary>
        /// Source of every value printed in the report; it is read during the build and never
        /// changed here.
        /// </summary>
        private readonly AnalysisReport _report;

        /// <summary>
        /// Built up section by section by CreateAnalysisReport and then rendered; every Add* method
        /// writes into this one document.
        /// </summary>
        private readonly Document _document;

        /// <summary>
        /// Font resolution settings are static in PdfSharp, so they apply to everything that
        /// renders in the process, not only to this generator.
        /// </summary>
        public AnalysisReportPdfGenerator(AnalysisReport report)
        {
            // The fallback resolver is consulted when the primary resolver cannot supply a
            // requested font, so rendering still gets some font instead of failing.
            GlobalFontSettings.FallbackFontResolver = new FailsafeFontResolver();
            // The type check leaves an existing resolver of this type in place, so creating
            // several generators does not install a new resolver each time.
            if (GlobalFontSettings.FontResolver is not FontResolver) GlobalFontSettings.FontResolver = new FontResolver();

            _report = report;
            _document = new Document();
        }

        /// <summary>
        /// The whole layout is built into the instance's document on every call, so a second call
        /// on the same instance appends every section a second time; one call per instance yields
        /// one copy of the report.
        /// </summary>
        public void SavePdfFile(string pdfFilePath)
        {
            CreateAnalysisReport();
            // Rendering lays the MigraDoc object model out into pages, and only after
            // RenderDocument has run does PdfDocument hold the pages that Save writes to
            // pdfFilePath.
            var renderer = new PdfDocumentRenderer { Document = _document };
            renderer.RenderDocument();
            renderer.PdfDocument.Save(pdfFilePath);
        }

        private void CreateAnalysisReport()
        {
            // Add bullet point style definition.
            _document.Add(Styles.BulletPointStyle.Clone());

            SetDocumentProperties();

            // The order here is the page order in the PDF. AddVersionInformationSection writes
            // into the section that is last when it runs, so it must stay right after
            // AddDataOutputSection.
            AddTitlePage();
            AddProjectInfoSection();
            AddQualityControlSection();
            AddDataOutputSection();
            AddVersionInformationSection();
            AddAppendixOne();
        }

        private void SetDocumentProperties()
        {
            // These values go into the PDF metadata rather than onto any page; the author field is
            // the software description, not a person.
            _document.Info.Title = Exports.Pdf.Resources.Resources.DocumentTitle;
            _document.Info.Author = SoftwareInformation.Current.ToString();
            _document.Info.Subject = Exports.Pdf.Resources.Resources.DocumentSubject;
            _document.Info.Keywords = Exports.Pdf.Resources.Resources.DocumentKeywords;
        }

        private void AddTitlePage()
        {
            var section = _document.AddSection();
            // With zero top and left margins the two coloured frames start at the page's top-left
            // corner and, being DocWidth wide, span the whole page width. Only this first section
            // has zero margins; later sections set their own.
            section.PageSetup.TopMargin = Unit.FromPoint(0);
            section.PageSetup.LeftMargin = Unit.FromPoint(0);

            // -- Discovery blue rectangle ---
            var discoveryBlueRect = CreateDiscoveryBlueRectangle(section);
            // The logo and title are placed inside the frame, so their offsets are measured from
            // the frame rather than from the page.
            AddLorlemexLogo(discoveryBlueRect);
            AddTitle1(discoveryBlueRect);

            // -- Focus blue rectangle ---
            var focusBlueRect = CreateFocusBlueRectangle(section);
            AddPlateImage(focusBlueRect);
            AddTitle2(focusBlueRect);

            // --- Information about contact details etc. ---
            AddFrontPageTextItem(section, 50, Exports.Pdf.Resources.Resources.FrontPageProjectName, _report.ProjectInformation.ProjectName.ToString());
            // The issue date is the UTC calendar day when the report is built, written in
            // invariant ISO form, so it does not depend on local time or culture.
            AddFrontPageTextItem(section, 16, Exports.Pdf.Resources.Resources.FrontPageIssueDate, DateTime.UtcNow.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
            // IntoNormalizeForm passes null through, so a missing name still reaches the ?? and
            // prints the not-applicable text.
            AddFrontPageTextItem(section, 16, Exports.Pdf.Resources.Resources.FrontPageContact, IntoNormalizeForm(_report.ProjectInformation.CustomerName?.ToString()) ?? Exports.Pdf.Resources.Resources.NotApplicable);
            // A single-space label leaves the left column blank, so the email appears in the right
            // column on the line below the contact name; the analysis lab email below works the
            // same way.
            AddFrontPageTextItem(section, 16, $" ", _report.ProjectInformation.CustomerEmail?.ToString() ?? Exports.Pdf.Resources.Resources.NotApplicable);
            AddFrontPageTextItem(section, 16, Exports.Pdf.Resources.Resources.FrontPageBusinessDevelopment, IntoNormalizeForm(_report.ProjectInformation.BusinessDevelopmentManagerName?.ToString()) ?? Exports.Pdf.Resources.Resources.NotApplicable);
            AddFrontPageTextItem(section, 16, Exports.Pdf.Resources.Resources.FrontPageManager, _report.ProjectInformation.BusinessDevelopmentManagerEmail?.ToString() ?? Exports.Pdf.Resources.Resources.NotApplicable);
            AddFrontPageTextItem(section, 16, Exports.Pdf.Resources.Resources.FrontPageAnalysisLab, IntoNormalizeForm(_report.ProjectInformation.AnalysisLabName?.ToString()) ?? Exports.Pdf.Resources.Resources.NotApplicable);
            AddFrontPageTextItem(section, 16, $" ", _report.ProjectInformation.AnalysisLabEmail?.ToString() ?? Exports.Pdf.Resources.Resources.NotApplicable);

            var footerParagraph = new Paragraph();
            // The title page gets its own footer text here instead of the page number footer that
            // later sections add.
            footerParagraph.AddFormattedText(Exports.Pdf.Resources.Resources.FirstPageFooter, Fonts.TitleFooter.Clone());
            footerParagraph.Format.LeftIndent = Styles.DocLeftMargin;
            section.Footers.Primary.Add(footerParagraph);
        }

        private static TextFrame CreateDiscoveryBlueRectangle(Section section)
        {
            var textframe = section.AddTextFrame();
            textframe.FillFormat = new FillFormat { Color = Colors.DiscoveryBlue };
            textframe.Width = Unit.FromPoint(Styles.DocWidth);
            // Only the height is fixed: 242 pt, versus 206 pt for the second frame.
            textframe.Height = Unit.FromPoint(242);
            return textframe;
        }

        private static void AddLorlemexLogo(TextFrame discoveryBlueRect)
        {
            // The image bytes are embedded as a base64 pseudo-filename, so no image file has to
            // exist on disk.
            var filename = MigraDocFilenameFromByteArray(LorlemexLogo.ImageData().ToArray());
            var image = discoveryBlueRect.AddImage(filename);
            image.Left = Styles.DocLeftMargin;
            // The logo covers 17 pt to 57 pt from the top of the frame (top 17 plus height 40).
            image.Top = Unit.FromPoint(17);
            image.Width = Unit.FromPoint(145);
            image.Height = Unit.FromPoint(40);
        }

        private static void AddTitle1(TextFrame discoveryBlueRect)
        {
            var paragraph = discoveryBlueRect.AddParagraph();
            paragraph.AddFormattedText(Exports.Pdf.Resources.Resources.DocumentTitle, Fonts.Title1.Clone());
            paragraph.Format.LeftIndent = Styles.DocLeftMargin;
            // The 63 pt of space above places the title below the logo, which ends 57 pt from the
            // frame top.
            paragraph.Format.SpaceBefore = Unit.FromPoint(63);
        }

        private static TextFrame CreateFocusBlueRectangle(Section section)
        {
            var textframe = section.AddTextFrame();
            textframe.FillFormat = new FillFormat { Color = Colors.FocusBlue };
            textframe.Width = Unit.FromPoint(Styles.DocWidth);
            textframe.Height = Unit.FromPoint(206);
            return textframe;
        }

        private static void AddPlateImage(TextFrame focusBlueRect)
        {
            var filename = MigraDocFilenameFromByteArray(PlateImage.ImageData().ToArray());
            var image = focusBlueRect.AddImage(filename);
            image.Left = Styles.DocLeftMargin;
            // The plate image covers 48 pt to 158 pt from the frame top, inside the 206 pt frame.
            image.Top = Unit.FromPoint(48);
            image.Width = Unit.FromPoint(85);
            image.Height = Unit.FromPoint(110);
        }

        private void AddTitle2(TextFrame focusBlueRect)
        {
            var paragraph = focusBlueRect.AddParagraph();
            // Explore3072 and Reveal get their own product names; every other ProductType value,
            // including any value added later, prints the ExploreHT name.
            string text = _report.ProjectInformation.ProductType switch
            {
                ProductType.Explore3072 => Exports.Pdf.Resources.Resources.ProductNameExplore3072,
                ProductType.Reveal => Exports.Pdf.Resources.Resources.ProductNameReveal,
                _ => Exports.Pdf.Resources.Resources.ProductNameExploreHT
            };
            paragraph.AddFormattedText(text, Fonts.Title2.Clone());
            // Both calls resolve to 143 pt, so the indent is a plain 143 pt from the frame's left
            // side.
            paragraph.Format.LeftIndent = Unit.FromPoint(Unit.FromPoint(143).Point);
            // The negative space pulls the title 70 pt up in the frame's flow, lifting it toward
            // the level of the plate image instead of below it.
            paragraph.Format.SpaceBefore = Unit.FromPoint(-70);
        }

        /// <summary>
        /// Lays out a label and a value as two paragraphs that appear on one line: the label at
        /// DocLeftMargin and the value at 200 pt. Text longer than the gap between the two columns
        /// can overlap, because nothing here wraps or clips it.
        /// </summary>
        private static void AddFrontPageTextItem(Section section, double marginTop, string left, string right)
        {
            var leftParagraph = section.AddParagraph();
            leftParagraph.AddFormattedText(left, Fonts.Title3.Clone());
            leftParagraph.Format.LeftIndent = Styles.DocLeftMargin;
            leftParagraph.Format.SpaceBefore = Unit.FromPoint(marginTop);
            var rightOffset = Unit.FromPoint(200);
            var rightParagraph = section.AddParagraph();
            rightParagraph.AddFormattedText(right, Fonts.Title3.Clone());
            rightParagraph.Format.LeftIndent = rightOffset;
            // The negative space equals one Title3 line plus 3 pt, which moves the value paragraph
            // back up onto the label's line. With a 12 pt Title3 font, for example, it is -15 pt.
            rightParagraph.Format.SpaceBefore = Unit.FromPoint(-(Fonts.Title3.Size.Point + 3));
        }

        private void AddProjectInfoSection()
        {
            // --- Project Information ---
            var section = _document.AddSection();
            // This section and those after it use the normal document margins, undoing the zero
            // margins of the title page section.
            section.PageSetup.LeftMargin = Styles.DocLeftMargin;
            section.PageSetup.TopMargin = Styles.DocTopMargin;

            var heading = section.AddParagraph();
            heading.AddFormattedText(Exports.Pdf.Resources.Resources.ProjectInfoHeader, Fonts.Heading1.Clone());
            heading.Format.SpaceAfter = Styles.ParagraphMargin;

            // The table goes in before the sub-sections, so the order on the page is heading,
            // table, sample type, then comments.
            AddProjectInfoTable(section);

            // --- Sample type ---
            AddSampleTypeSubSection(section);
            // --- Project comments ---
            AddProjectCommentsSubSection(section);

            AddPageNumberFooter(section);
        }

        private void AddSampleTypeSubSection(Section section)
        {
            var subSectionHeading = section.AddParagraph();
            subSectionHeading.AddFormattedText(Exports.Pdf.Resources.Resources.SampleTypeHeader, Fonts.Heading2.Clone());
            subSectionHeading.Format.SpaceBefore = Styles.SubSectionMargin;

            var paragraph = section.AddParagraph();
            var sampleType = _report.ProjectInformation.SampleMatrix;
            // A null sample matrix prints the not-applicable text rather than an empty paragraph.
            paragraph.AddFormattedText(sampleType?.ToString() ?? Exports.Pdf.Resources.Resources.NotApplicable, Fonts.Body.Clone());

            paragraph.Format.SpaceBefore = Styles.ParagraphMargin;
        }

        private void AddProjectCommentsSubSection(Section section)
        {
            // --- Heading ---
            var commentSubSectionHeading = section.AddParagraph();
            commentSubSectionHeading.AddFormattedText(Exports.Pdf.Resources.Resources.ProjectCommentsHeader, Fonts.Heading2.Clone());
            commentSubSectionHeading.Format.SpaceBefore = Styles.SubSectionMargin;

            // --- Comment from optional input file ---
            if (_report.ProjectInformation.ReportComment != null)
            {
                var projectCommentsParagraph = section.AddParagraph();
                projectCommentsParagraph.AddFormattedText(IntoNormalizeForm(_report.ProjectInformation.ReportComment.ToString()) ?? string.Empty, Fonts.Body.Clone());
                projectCommentsParagraph.Format.SpaceBefore = Styles.ParagraphMargin;
            }

            var projectCommentsParagraph1 = section.AddParagraph();
            projectCommentsParagraph1.AddFormattedText(Exports.Pdf.Resources.Resources.ProjectCommentsParagraph1, Fonts.Body.Clone());
            projectCommentsParagraph1.Format.SpaceBefore = Styles.ParagraphMargin;

            // --- Bimodal assays (if normalisation by median) ---
            if (_report.AnalysisInformation.AssaysWithBimodalDistribution.Count > 0 &&
                _report.AnalysisInformation.NormalizationType == NormalizationType.Intensity)
            {
                var projectCommentsParagraph2 = section.AddParagraph();
                var uniqueAssayNames = _report.AnalysisInformation
                    .AssaysWithBimodalDistribution
                    .ToList()
                    .GenerateEnumerationText();
                // The phrase agrees with the count: two or more assays give "these assays show",
                // exactly one gives "this assay shows". It goes into the resource format as
                // argument 1, after the enumerated names as argument 0.
                var isAre = _report.AnalysisInformation.AssaysWithBimodalDistribution.Count > 1 ? "these assays show" : "this assay shows";
                projectCommentsParagraph2.AddFormattedText(string.Format(CultureInfo.InvariantCulture, Exports.Pdf.Resources.Resources.ProjectCommentsParagraph2, uniqueAssayNames, isAre), Fonts.Body.Clone());
                projectCommentsParagraph2.Format.SpaceBefore = Styles.ParagraphMargin;
            }

            // --- Notes about LOD method ---
            if (_report.AnalysisInformation.NormalizationType == NormalizationType.Intensity)
            {
                var projectCommentsParagraph3 = section.AddParagraph();
                projectCommentsParagraph3.AddFormattedText(Exports.Pdf.Resources.Resources.ProjectCommentsParagraph3, Fonts.Body.Clone());
                projectCommentsParagraph3.Format.SpaceBefore = Styles.ParagraphMargin;
            }
        }

        private void AddProjectInfoTable(Section section)
        {
            var table = section.AddTable();
            // Each column is half the printable width, meaning the page width minus the left and
            // right margins, so the two columns together fill that width.
            var columnWidth = Unit.FromPoint((Styles.DocWidth - Styles.DocLeftMargin - Styles.DocRightMargin) / 2);
            table.AddColumn(columnWidth);
            table.AddColumn(columnWidth);
            // Row height is twice the header font size; for a 10 pt header font each row is 20 pt.
            table.Rows.Height = Unit.FromPoint(Fonts.TableHeader.Size.Point * 2);

            // --- Create table header---
            Row tableHeaderRow = table.AddRow();
            // Cells.Row leads back to this same row, so this sets vertical centering for all of
            // the row's cells.
            tableHeaderRow.Cells.Row.VerticalAlignment = VerticalAlignment.Center;
            // Each row gets its own clone of the shared font, so the definition in Fonts is never
            // attached to the table itself.
            tableHeaderRow.Format.Font = Fonts.TableHeader.Clone();
            tableHeaderRow.Shading.Color = Colors.FocusBlue;
            tableHeaderRow.Cells[0].AddParagraph(Exports.Pdf.Resources.Resources.ProjectInfoTableNumberOfSampleCellHeader);
            tableHeaderRow.Cells[1].AddParagraph(Exports.Pdf.Resources.Resources.ProjectInfoTableNormalizationMethodCellHeader);

            // --- Create table body ---

            Row tableBodyRow = table.AddRow();
            tableBodyRow.Cells.Row.VerticalAlignment = VerticalAlignment.Center;
            tableBodyRow.Format.Font = Fonts.TableBody.Clone();
            tableBodyRow.Cells[0].AddParagraph($"{_report.AnalysisInformation.NumberOfSamples}");
            // Intensity is reported as the intensity method; every other normalization type is
            // reported as plate control.
            tableBodyRow.Cells[1].AddParagraph(_report.AnalysisInformation.NormalizationType == NormalizationType.Intensity ? 
                Exports.Pdf.Resources.Resources.NormalizationMethodIntensity :
                Exports.Pdf.Resources.Resources.NormalizationMethodPlateControl);
        }

        private static void AddPageNumberFooter(Section section)
        {
            var footerParagraph = new Paragraph();
            // The page field is filled in at render time with the current page number.
            footerParagraph.AddPageField();
            footerParagraph.Format.Font = Fonts.Body.Clone();
            section.Footers.Primary.Add(footerParagraph);
        }

        private void AddQualityControlSection()
        {
            var section = _document.AddSection();
            section.PageSetup.LeftMargin = Styles.DocLeftMargin;
            section.PageSetup.TopMargin = Styles.DocTopMargin;

            // The QC body is a fixed run of resource texts in the order listed, with plain
            // paragraphs introducing each group of bullet points.
            section.AddParagraph().AddFormattedText(Exports.Pdf.Resources.Resources.QualityControlHeader, Fonts.Heading1.Clone());

            AddStandardTextParagraph(section, Exports.Pdf.Resources.Resources.QualityControlParagraph2);
            AddStandardTextParagraph(section, Exports.Pdf.Resources.Resources.QualityControlParagraph3);
            AddStandardTextParagraph(section, Exports.Pdf.Resources.Resources.QualityControlParagraph4);
            AddStandardTextParagraph(section, Exports.Pdf.Resources.Resources.QualityControlParagraph5);
            AddStandardTextParagraph(section, Exports.Pdf.Resources.Resources.QualityControlParagraph6);
            AddBulletPoint(section, Exports.Pdf.Resources.Resources.QualityControlParagraph7);
            AddBulletPoint(section, Exports.Pdf.Resources.Resources.QualityControlParagraph8);

            AddStandardTextParagraph(section, Exports.Pdf.Resources.Resources.QualityControlParagraph9);
            AddBulletPoint(section, Exports.Pdf.Resources.Resources.QualityControlParagraph10);
            AddBulletPoint(section, Exports.Pdf.Resources.Resources.QualityControlParagraph11);

            AddStandardTextParagraph(section, Exports.Pdf.Resources.Resources.QualityControlParagraph12);
            AddStandardTextParagraph(section, Exports.Pdf.Resources.Resources.QualityControlParagraph13);
            AddBulletPoint(section, Exports.Pdf.Resources.Resources.QualityControlParagraph14);
            AddBulletPoint(section, Exports.Pdf.Resources.Resources.QualityControlParagraph15);

            AddStandardTextParagraph(section, Exports.Pdf.Resources.Resources.QualityControlParagraph16);
            AddBulletPoint(section, Exports.Pdf.Resources.Resources.QualityControlParagraph17);
            AddBulletPoint(section, Exports.Pdf.Resources.Resources.QualityControlParagraph18);
            AddBulletPoint(section, Exports.Pdf.Resources.Resources.QualityControlParagraph19);

            AddStandardTextParagraph(section, Exports.Pdf.Resources.Resources.QualityControlParagraph20);
            AddStandardTextParagraph(section, Exports.Pdf.Resources.Resources.QualityControlParagraph21);
            AddBulletPoint(section, Exports.Pdf.Resources.Resources.QualityControlParagraph22);
            AddBulletPoint(section, Exports.Pdf.Resources.Resources.QualityControlParagraph23);
            AddBulletPoint(section, Exports.Pdf.Resources.Resources.QualityControlParagraph24);
            AddBulletPoint(section, Exports.Pdf.Resources.Resources.QualityControlParagraph25);

            AddStandardTextParagraph(section, Exports.Pdf.Resources.Resources.QualityControlParagraph26);
            AddBulletPoint(section, Exports.Pdf.Resources.Resources.QualityControlParagraph27);
            AddBulletPoint(section, Exports.Pdf.Resources.Resources.QualityControlParagraph28);
            AddBulletPoint(section, Exports.Pdf.Resources.Resources.QualityControlParagraph29);

            AddStandardTextParagraph(section, Exports.Pdf.Resources.Resources.QualityControlParagraph30);
            AddStandardTextParagraph(section, Exports.Pdf.Resources.Resources.QualityControlParagraph31);

            var summaryParagraph = section.AddParagraph();
            summaryParagraph.AddFormattedText(Exports.Pdf.Resources.Resources.QualityControlSummaryHeader, Fonts.Heading2.Clone());
            summaryParagraph.Format.SpaceBefore = Styles.SubSectionMargin;
            summaryParagraph.Format.SpaceAfter = Styles.ParagraphMargin;

            // The summary table follows the heading, whose SpaceAfter supplies the gap above the
            // table.
            AddQcSummaryTable(section);
            AddPageNumberFooter(section);
        }

        private static void AddStandardTextParagraph(Section section, string text)
        {
            var paragraph = section.AddParagraph();
            // Space both before and after gives every body paragraph the same spacing, whichever
            // builder calls it.
            paragraph.Format.SpaceBefore = Styles.ParagraphMargin;
            paragraph.Format.SpaceAfter = Styles.ParagraphMargin;
            paragraph.Format.Alignment = ParagraphAlignment.Justify;
            paragraph.AddFormattedText(text, Fonts.Body.Clone());
        }

        /// <summary>
        /// The paragraph is returned so a caller can change its spacing, as AddAppendixOne does for
        /// the last bullet before its table.
        /// </summary>
        private static Paragraph AddBulletPoint(Section section, string text) => section.AddParagraph(text, BulletListStyle);

        private void AddQcSummaryTable(Section section)
        {
            var table = section.AddTable();
            // The width is split into sixths and the first column takes two of them, so the four
            // columns together fill 2 + 1 + 1 + 1 = 5 sixths of the printable width.
            var columnWidth = Unit.FromPoint((Styles.DocWidth - Styles.DocLeftMargin - Styles.DocRightMargin) / 6);
            table.AddColumn(columnWidth * 2);
            table.AddColumn(columnWidth);
            table.AddColumn(columnWidth);
            table.AddColumn(columnWidth);
            table.Rows.Height = Unit.FromPoint(Fonts.TableHeader.Size.Point * 2);

            var tableHeaderRow = table.AddRow();
            // KeepWith holds the header on the same page as the number of following rows equal to
            // the entry count, here all of the body rows, so the header is not left alone at the
            // foot of a page.
            tableHeaderRow.KeepWith = _report.AnalysisInformation.QcSummary.Count;
            tableHeaderRow.Cells.Row.VerticalAlignment = VerticalAlignment.Center;
            tableHeaderRow.Format.Font = Fonts.TableHeader.Clone();
            tableHeaderRow.Shading.Color = Colors.FocusBlue;
            tableHeaderRow.Cells[0].AddParagraph(Exports.Pdf.Resources.Resources.QcSummaryTableCellHeader1);
            tableHeaderRow.Cells[1].AddParagraph(Exports.Pdf.Resources.Resources.QcSummaryTableCellHeader2);
            tableHeaderRow.Cells[2].AddParagraph(Exports.Pdf.Resources.Resources.QcSummaryTableCellHeader3);
            tableHeaderRow.Cells[3].AddParagraph(Exports.Pdf.Resources.Resources.QcSummaryTableCellHeader4);

            // Rows are sorted by key, so the table order does not depend on the order the summary
            // was filled in.
            foreach (var (analysisReportPanel, data) in _report.AnalysisInformation.QcSummary.OrderBy(x => x.Key).Select(item => (item.Key, item.Value)))
            {
                var numberOfSamples = data.NumberOfSamples;
                var numberOfPassedSamples = data.NumberOfPassedSamples;
                var numberOfDatapoints = data.NumberOfDatapoints;
                var numberOfPassedDatapoints = data.NumberOfPassedDatapoints;
                // The division is done in double, so no integer truncation occurs: for 45 passed
                // of 48 samples this gives 93.75, which F0 below prints as 94. A panel with zero
                // samples gives NaN, or infinity if the passed count is above zero, and that value
                // is printed as is.
                var percentageOfSamplesPassedQc = (double)numberOfPassedSamples / numberOfSamples * 100;
                var percentageOfAssaysPassedQc = (double)numberOfPassedDatapoints / numberOfDatapoints * 100;
                var row = table.AddRow();
                row.Cells.Row.VerticalAlignment = VerticalAlignment.Center;
                row.Format.Font = Fonts.TableBody.Clone();
                // A key with no description prints an empty first cell instead of failing.
                row.Cells[0].AddParagraph(analysisReportPanel.GetEnumDescription() ?? "");
                row.Cells[1].AddParagraph($"{numberOfPassedSamples} / {numberOfSamples}");
                // F0 rounds to a whole number, and the value is formatted with the current
                // culture.
                row.Cells[2].AddParagraph($"{percentageOfSamplesPassedQc:F0}");
                row.Cells[3].AddParagraph($"{percentageOfAssaysPassedQc:F0}");
            }
        }

        private void AddDataOutputSection()
        {
            var section = _document.AddSection();
            section.PageSetup.LeftMargin = Styles.DocLeftMargin;
            section.PageSetup.TopMargin = Styles.DocTopMargin;
            // The heading here is a literal string, while the other section headings come from the
            // resources.
            section.AddParagraph().AddFormattedText("3. Data output", Fonts.Heading1.Clone());
            AddStandardTextParagraph(section, Exports.Pdf.Resources.Resources.DataOutputParagraph);
        }

        private void AddVersionInformationSection()
        {
            // The format receives the software name as argument 0 and its version text as argument
            // 1, formatted with the invariant culture.
            var version = string.Format(CultureInfo.InvariantCulture, Exports.Pdf.Resources.Resources.SoftwareInformationParagraph1, SoftwareInformation.Current.Name, SoftwareInformation.Current.Version.ToString());
            // No new section is added: the version text continues in the data output section, on
            // the same run of pages. The margins set next have the same values that section
            // already uses.
            var section = _document.LastSection;
            section.PageSetup.LeftMargin = Styles.DocLeftMargin;
            section.PageSetup.TopMargin = Styles.DocTopMargin;
            var heading = section.AddParagraph();
            heading.AddFormattedText(Exports.Pdf.Resources.Resources.VersionInformationHeader, Fonts.Heading1.Clone());
            // The subsection margin above the heading sets it apart from the data output text it
            // follows.
            heading.Format.SpaceBefore = Styles.SubSectionMargin;

            AddStandardTextParagraph(section, version);
            AddStandardTextParagraph(section, string.Format(Exports.Pdf.Resources.Resources.SoftwareInformationParagraph2, SoftwareInformation.Current.CopyrightTextNoYear));
            AddStandardTextParagraph(section, Exports.Pdf.Resources.Resources.SoftwareInformationParagraph3);
            AddStandardTextParagraph(section, Exports.Pdf.Resources.Resources.SoftwareInformationParagraph4);
            AddStandardTextParagraph(section, Exports.Pdf.Resources.Resources.SoftwareInformationParagraph5);
            AddStandardTextParagraph(section, Exports.Pdf.Resources.Resources.SoftwareInformationParagraph6);

            AddStandardTextParagraph(section, Exports.Pdf.Resources.Resources.SoftwareInformationParagraph7);
        }

        private void AddAppendixOne()
        {
            // The appendix starts its own section, so it begins on a new page after the version
            // information.
            var section = _document.AddSection();
            section.PageSetup.LeftMargin = Styles.DocLeftMargin;
            section.PageSetup.TopMargin = Styles.DocTopMargin;

            var heading = section.AddParagraph();
            heading.AddFormattedText(Exports.Pdf.Resources.Resources.AppendixOneHeader, Fonts.Heading1.Clone());
            heading.Format.SpaceBefore = Styles.SubSectionMargin;

            AddStandardTextParagraph(section, Exports.Pdf.Resources.Resources.AppendixOneParagraph1);
            AddStandardTextParagraph(section, Exports.Pdf.Resources.Resources.AppendixOneParagraph2);

            AddBulletPoint(section, Exports.Pdf.Resources.Resources.AppendixOneParagraph3);
            AddBulletPoint(section, Exports.Pdf.Resources.Resources.AppendixOneParagraph4);
            var bulletPoint = AddBulletPoint(section, Exports.Pdf.Resources.Resources.AppendixOneParagraph5);
            // The extra space after the last bullet separates the list from the excluded assays
            // table that follows.
            bulletPoint.Format.SpaceAfter = Styles.ParagraphMargin;

            AddExcludedAssaysTable(section);
        }

        private void AddExcludedAssaysTable(Section section)
        {
            var table = section.AddTable();
            // Five equal columns, each one fifth of the printable width, so together they fill it.
            var columnWidth = Unit.FromPoint((Styles.DocWidth - Styles.DocLeftMargin - Styles.DocRightMargin) / 5);
            table.AddColumn(columnWidth);
            table.AddColumn(columnWidth);
            table.AddColumn(columnWidth);
            table.AddColumn(columnWidth);
            table.AddColumn(columnWidth);
            table.Rows.Height = Unit.FromPoint(Fonts.TableHeader.Size.Point * 2);

            // --- Create table header---
            Row tableHeaderRow = table.AddRow();
            tableHeaderRow.Cells.Row.VerticalAlignment = VerticalAlignment.Center;
            tableHeaderRow.Format.Font = Fonts.TableHeader.Clone();
            tableHeaderRow.Shading.Color = Colors.FocusBlue;
            tableHeaderRow.Cells[0].AddParagraph(Exports.Pdf.Resources.Resources.ExcludedAssaysTableCellHeader1);
            tableHeaderRow.Cells[1].AddParagraph(Exports.Pdf.Resources.Resources.ExcludedAssaysTableCellHeader2);
            tableHeaderRow.Cells[2].AddParagraph(Exports.Pdf.Resources.Resources.ExcludedAssaysTableCellHeader3);
            tableHeaderRow.Cells[3].AddParagraph(Exports.Pdf.Resources.Resources.ExcludedAssaysTableCellHeader4);
            tableHeaderRow.Cells[4].AddParagraph(Exports.Pdf.Resources.Resources.ExcludedAssaysTableCellHeader5);

            // --- Create table body ---
            var sorted = _report.AnalysisInformation.ExcludedAssays
                .OrderBy(a => a.Panel)
                .ThenBy(a => a.Block)
                .ThenBy(a => a.UniprotId);
            foreach (var excludedAssay in sorted)
            {
                var tableBodyRow = table.AddRow();
                tableBodyRow.Cells.Row.VerticalAlignment = VerticalAlignment.Center;
                tableBodyRow.Format.Font = Fonts.TableBody.Clone();
                tableBodyRow.Cells[0].AddParagraph($"{excludedAssay.Panel}");
                // A block with no short name prints an empty cell.
                tableBodyRow.Cells[1].AddParagraph(excludedAssay.Block.ToShortName() ?? "");
                tableBodyRow.Cells[2].AddParagraph($"{excludedAssay.UniprotId}");
                tableBodyRow.Cells[3].AddParagraph($"{excludedAssay.AssayName}");
                tableBodyRow.Cells[4].AddParagraph($"{excludedAssay.LorlemexId}");
            }
        }

        private static string MigraDocFilenameFromByteArray(byte[] image)
        {
            // MigraDoc reads an image name that starts with "base64:" as inline image data, which
            // is how the embedded logo and plate images reach the document.
            return "base64:" + Convert.ToBase64String(image);
        }

        private static string? IntoNormalizeForm(string? value)
        {
            // Compatibility normalization (NFKC) maps compatibility characters to plain forms; for
            // example, full-width letters become ordinary ASCII letters and the "ﬁ" ligature
            // becomes "fi". A null input returns null, so callers can choose their own fallback.
            return value?.Normalize(NormalizationForm.FormKC);
        }
    }
}
