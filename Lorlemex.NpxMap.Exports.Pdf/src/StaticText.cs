using System.Linq;

namespace Lorlemex.NpxMap.Exports.Pdf;
public static class StaticText
{
    /// <summary>
    /// This string has no placeholder and ends with a colon and a space, so the excluded assays are
    /// appended after it by concatenation rather than by formatting. The singular form below is the
    /// formatted one.
    /// </summary>
    public static readonly string LotSpecificCommentPlural = "The following assays did not meet Lorlemex’s batch release quality control criteria and are therefore not included in this project: ";
    /// <summary>
    /// This needs three format arguments; with fewer, string.Format throws a FormatException. {0}
    /// and {1} are written together with no separator, then the word "assay", then {2} and a
    /// closing period, so any spacing between the first two must come from the arguments
    /// themselves.
    /// </summary>
    public static readonly string LotSpecificCommentSingle = "The following assay did not meet Lorlemex’s batch release quality control criteria and is therefore not included in this project: {0}{1} assay: {2}.";
    public static readonly string ProjectCommentsParagraph1 = "Assays that did not meet Lorlemex’s batch release quality control criteria are listed in Appendix 1.";
    /// <summary>
    /// This takes two arguments. {0} names the data that was plate control normalized, and {1} must
    /// supply the words that complete the clause before "a natural bimodal distribution", since the
    /// template has no verb of its own there.
    /// </summary>
    public static readonly string ProjectCommentsParagraph2 = "Please note that data for {0} has been plate control normalized because {1} a natural bimodal distribution. For more info see https://vendor.example/knowledge/faq";
    /// <summary>
    /// The quoted column names are escaped with backslashes. "PCNormalizedNPX" and "NPX" also
    /// appear in the appendix text below that lists the NaN markers, so renaming a column in one
    /// string without the other leaves the report inconsistent.
    /// </summary>
    public static readonly string ProjectCommentsParagraph3 = "The NPX values in the NPX file are calculated and provided using two normalization approaches: Plate control normalized NPX values are denoted in the \"PCNormalizedNPX\" column, while intensity normalized NPX values are denoted in the \"NPX\" column. If you require assistance regarding choosing the normalization method, please contact support@vendor.example";
    public static readonly string QualityControlParagraph2 = "Three internal controls are added to each sample, Incubation Control, Extension Control and Amplification control. The Extension Control is used for normalization to generate NPX values. The Incubation Control and the Amplification Control are used to monitor assay performance, immunoreaction, as well as technical errors. Three external controls are included in each run, Plate Control (pooled plasma from healthy individuals), Sample Control (pooled plasma from healthy individuals) and Negative Control (buffer). The Plate Control is used for data Normalization and quality control of the run, the Sample Control is used to assess potential variation between runs and plates, and the Negative Control is used to detect any unexpected signal in assays.";
    /// <summary>
    /// The QC section wording runs from here through paragraph 31 in reading order. Headings such
    /// as "1.", "1.1" and "2.2" are typed into the strings, so inserting or removing a QC step
    /// means renumbering the text by hand.
    /// </summary>
    public static readonly string QualityControlParagraph3 = "The following parameters are evaluated in the Plate QC to detect the most severe technical issues due to deviation from the workflow caused by instrumental or operational errors:";
    public static readonly string QualityControlParagraph4 = "1. QC for all samples";
    public static readonly string QualityControlParagraph5 = "1.1 Low total number of counts for samples and external controls. Samples and external controls fail if they get too low total counts in a block.";
    public static readonly string QualityControlParagraph6 = "1.2 Low number of counts in the internal controls for samples and external controls.";
    public static readonly string QualityControlParagraph7 = "Samples and external controls fail if they get too low counts for any of the internal controls in a block.";
    public static readonly string QualityControlParagraph8 = "Samples get warnings if they get low counts (but not too low), for any of the internal controls in a block.";
    public static readonly string QualityControlParagraph9 = "1.3 Low number of counts in the Incubation Control relative to Amplification and Extension Control.";
    public static readonly string QualityControlParagraph10 = "External controls fail if they get too low counts for Incubation Control relative to Amplification and Extension Control in a block.";
    public static readonly string QualityControlParagraph11 = "Samples get warnings if they get too low counts for Incubation Control relative to Amplification and Extension Control in a block.";
    public static readonly string QualityControlParagraph12 = "2. Additional QC for Plate Controls and Negative Controls";
    public static readonly string QualityControlParagraph13 = "2.1 Deviation of counts in internal controls for Plate Controls.";
    public static readonly string QualityControlParagraph14 = "A Plate Control fails if the counts of internal controls are deviating from the expected ranges.";
    public static readonly string QualityControlParagraph15 = "A block fails if too few Plate Controls pass QC.";
    public static readonly string QualityControlParagraph16 = "2.2 Assays with high counts in Negative Controls.";
    public static readonly string QualityControlParagraph17 = "A Negative Control fails if too many assays get more counts than expected, relative to the internal controls.";
    public static readonly string QualityControlParagraph18 = "An assay gets a warning if it gets more counts than expected, relative to the internal controls, in all of the Negative Controls.";
    public static readonly string QualityControlParagraph19 = "A block fails if too few Negative Controls pass QC.";
    /// <summary>
    /// This names the SampleQC and AssayQC columns whose status values PASS, FAIL, WARN and NA are
    /// spelled out in the paragraphs that follow, which must keep matching those column names.
    /// </summary>
    public static readonly string QualityControlParagraph20 = "All samples and external controls included in the project are presented in the data output file with counts. NPX value is NOT computed for samples and/or external controls that fail in any of the QC steps. The two columns named SampleQC and AssayQC indicate the QC status of samples and assays per plate and block.";
    public static readonly string QualityControlParagraph21 = "In SampleQC column:";
    public static readonly string QualityControlParagraph22 = "Datapoints from samples that pass all Sample QC criteria are represented by “PASS”.";
    public static readonly string QualityControlParagraph23 = "Datapoints from samples that fail in any of the Sample QC criteria are represented by “FAIL”.";
    public static readonly string QualityControlParagraph24 = "Datapoints from samples that get warning in any of the QC criteria are represented by “WARN”.";
    public static readonly string QualityControlParagraph25 = "Datapoints related to an excluded assay are represented by “NA”.";
    public static readonly string QualityControlParagraph26 = "In AssayQC column:";
    public static readonly string QualityControlParagraph27 = "Datapoints from assays that pass the assay QC criteria are represented by “PASS”.";
    public static readonly string QualityControlParagraph28 = "Datapoints from assays that get warning in assay QC are represented by “WARN”.";
    public static readonly string QualityControlParagraph29 = "Datapoints related to excluded assays, internal controls or assays where QC cannot be performed due to failed negative controls are represented by “NA”.";
    public static readonly string QualityControlParagraph30 = "Datapoints from samples and assays that do not pass QC should be treated with caution.";
    public static readonly string QualityControlParagraph31 = "Please contact Support team for more detailed information regarding the content in the output file.";
    public static readonly string DataOutputParagraph = "Data is presented as NPX values. NPX is Lorlemex's relative protein quantification unit on log2 scale. NPX values are calculated from the number of matched counts, using NGS (Next Generation Sequencing) as readout. The NPX values are presented in a separate results file.";
    /// <summary>
    /// This takes two arguments. The first is placed before the word "version" and the second after
    /// it, and the sentence ends with a period supplied by the template.
    /// </summary>
    public static readonly string SoftwareInformationParagraph1 = "The Analysis Report has been generated using {0} version {1}.";
    public static readonly string SoftwareInformationParagraph2 = Common.SoftwareInformation.Current.CopyrightText + ".";
    public static readonly string SoftwareInformationParagraph3 = "Lorlemex products and services are For Research Use Only. Not for use in diagnostic procedures.";
    public static readonly string SoftwareInformationParagraph4 = "All information in this document is subject to change without notice. This document is not intended to convey any warranties, representations and/or recommendations of any kind, unless such warranties, representations and/or recommendations are explicitly stated.";
    public static readonly string SoftwareInformationParagraph5 = "Lorlemex assumes no liability arising from a prospective reader’s actions based on this document.";
    public static readonly string SoftwareInformationParagraph6 = "LORLEMEX, NPX, PEA, PROXIMITY EXTENSION, INSIGHT and the Lorlemex logotype are trademarks registered, or pending registration, by Lorlemex Proteomics AB. All third-party trademarks are the property of their respective owners.";
    public static readonly string SoftwareInformationParagraph7 = "Lorlemex products and assay methods are covered by several patents and patent applications https://www.vendor.example/patents/.";
    /// <summary>
    /// The text tells the reader that an empty table means nothing was excluded, so the appendix
    /// table is expected to appear even when there are no excluded assays.
    /// </summary>
    public static readonly string AppendixOneParagraph1 = "The assays in the table below did not meet Lorlemex’s quality control criteria for batch release and are therefore not included in this project. An empty table indicates that no assay was excluded.";
    public static readonly string AppendixOneParagraph2 = "In the output data file, the datapoints related to the excluded assays, are indicated by:";
    /// <summary>
    /// These three lines give the literal markers written for excluded assays: 0, NA and NaN. They
    /// repeat the NA rule stated in the SampleQC and AssayQC paragraphs above, and the wording must
    /// stay in agreement with those paragraphs.
    /// </summary>
    public static readonly string AppendixOneParagraph3 = "0 in column Count";
    public static readonly string AppendixOneParagraph4 = "NA in columns AssayQC and SampleQC";
    public static readonly string AppendixOneParagraph5 = "NaN in columns NPX, PCNormalizedNPX and ExtNPX";
}
