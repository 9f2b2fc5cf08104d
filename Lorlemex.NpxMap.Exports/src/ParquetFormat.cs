/*
 * Defines the fixed set of columns that the Parquet exports can write. Each public static readonly
 * field pairs a ParquetSharp column descriptor with a method from ParquetWriters that produces
 * that column's values. The descriptor's type argument fixes the physical Parquet type, and its
 * string fixes the column name written to the file. A ParquetDescription attribute on each field
 * holds the documentation metadata: export profile, scope, description, example, reference and,
 * for some columns, TypeOfCanBeNaN. The instances are built once when the class is initialized and
 * then shared by every export, so the type argument, the writer method and the attribute text must
 * be kept in step by hand.
 */
using System;
using System.Text.Json.Serialization;
using Lorlemex.NpxMap.QC;
using ParquetSharp;
using LogicalType = ParquetSharp.LogicalType;

namespace Lorlemex.NpxMap.Exports;

/// <summary>
/// Being static, the class only exposes shared instances. The fields are initialized in the order
/// they are written, at or before the first access to any of them. If any initializer throws, the
/// failure surfaces as a TypeInitializationException, and every column becomes unreachable for the
/// rest of the process.
/// </summary>
public static class ParquetFormat
{
    /// <summary>
    /// The on-disk name is "SampleID", with an upper-case ID. The C# field name never reaches the
    /// file, so renaming the field is free, but editing the string changes the exported header. The
    /// description ties uniqueness to the pair of sample and assay identifier, so the same SampleID
    /// may appear once per assay.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.NPXFile,
        Description =
            "Identifier from sample_id column of plate layout file. Combination SampleId-LorlemexId must be unique within set of included run units in project, otherwise invalid input. Restrictions on sample_id in the plate layout file: At most 100 characters, no comma and no semicolon.",
        Scope = ColumnScope.Sample,
        Example = "subject-123",
        Reference = "Plate layout file"
    )]
    public static readonly ParquetColumn SampleId =
        new(new Column<string>("SampleID"), ParquetWriters.WriteSampleId);

    /// <summary>
    /// The string column carries the sample type text. According to the description, EMPTY appears
    /// only in the CLI export, so the other profiles should never contain it.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.NPXFile,
        Description =
            "Sample type as given in plate layout file. Possible values are : PLATE_CONTROL, NEGATIVE_CONTROL, SAMPLE_CONTROL, SAMPLE and EMPTY (CLI export only)",
        Scope = ColumnScope.Sample,
        Example = "SAMPLE_CONTROL",
        Reference = "Plate layout file"
    )]
    public static readonly ParquetColumn SampleType =
        new(new Column<string>("SampleType"), ParquetWriters.WriteSampleType);

    /// <summary>
    /// The well label, such as "B3", is kept as a string. Its numeric counterpart is the WellIndex
    /// column further down, so the two must describe the same well for each row.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.NPXFile,
        Description = "Well on 96-plate as given in plate layout file.",
        Scope = ColumnScope.Sample,
        Example = "A1, B3",
        Reference = "Mapping from sample_index in count file"
    )]
    public static readonly ParquetColumn WellId =
        new(new Column<string>("WellID"), ParquetWriters.WriteWellId);

    /// <summary>
    /// The plate identifier is the layout file name with its extension removed. For example, a
    /// layout file named plate_x.csv yields "plate_x", while PlateName further down keeps the file
    /// name itself.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.NPXFile,
        Description = "Name of plate layout file without extension.",
        Scope = ColumnScope.Plate,
        Example = "SS123456"
    )]
    public static readonly ParquetColumn PlateId =
        new(new Column<string>("PlateID"), ParquetWriters.WritePlateId);

    /// <summary>
    /// The field name is shortened, but the written header is "DataAnalysisRefID". Code that looks
    /// up this column in an exported file must use the header string, not the field name.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.NPXFile,
        Description =
            "Data analysis reference id entered by user, deciding which reference values to use for Quality control metrics.",
        Scope = ColumnScope.RunUnit,
        Example = "D10001"
    )]
    public static readonly ParquetColumn DarId =
        new(new Column<string>("DataAnalysisRefID"), ParquetWriters.WriteDarId);

    /// <summary>
    /// This is the assay identifier column, scoped per assay. Like the other Assay-scoped columns,
    /// its value repeats on every datapoint row of that assay.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.NPXFile,
        Description = "Lorlemex assay identifier.",
        Scope = ColumnScope.Assay,
        Example = "OID20790",
        Reference = "D7206"
    )]
    public static readonly ParquetColumn LorlemexId =
        new(new Column<string>("LorlemexID"), ParquetWriters.WriteLorlemexId);

    /// <summary>
    /// The header is "UniProt", not "UniprotID". The value is the UniProt accession of the assay's
    /// protein, stored as text.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.NPXFile,
        Description = "Uniprot ID",
        Scope = ColumnScope.Assay,
        Example = "Q86VW0",
        Reference = "D7206"
    )]
    public static readonly ParquetColumn UniprotId =
        new(new Column<string>("UniProt"), ParquetWriters.WriteUniprotId);

    /// <summary>
    /// The header is "Assay", while the field is AssayName. This is the short assay label, separate
    /// from the identifier column above.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.NPXFile,
        Description = "Assay name",
        Scope = ColumnScope.Assay,
        Example = "SESTD1",
        Reference = "D7206"
    )]
    public static readonly ParquetColumn AssayName =
        new(new Column<string>("Assay"), ParquetWriters.WriteAssayName);

    /// <summary>
    /// The allowed values are lower-case tokens, such as assay or ext_ctrl. The ext_ctrl rows
    /// supply the denominator that ExtNPX further down divides by.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.NPXFile,
        Description =
            "Assay type of datapoint. Possible values are [assay, amp_ctrl, inc_ctrl, ext_ctrl]",
        Scope = ColumnScope.Assay,
        Example = "assay",
        Reference = "D7206"
    )]
    public static readonly ParquetColumn AssayType =
        new(new Column<string>("AssayType"), ParquetWriters.WriteAssayType);

    /// <summary>
    /// Panel is scoped per run unit. All rows from one count file therefore share a single panel
    /// value, even though the set of possible values depends on the product.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.NPXFile,
        Description =
            "For product ExploreHT panel is always Explore_HT. For Product Explore3072 possible values are: Oncology, Neurology, Cardiometabolic, Inflammation, Oncology_II, Neurology_II, Cardiometabolic_II, Inflammation_II",
        Scope = ColumnScope.RunUnit,
        Example = "Explore_HT, Cardiometabolic, Inflammation_II"
    )]
    public static readonly ParquetColumn Panel =
        new(new Column<string>("Panel"), ParquetWriters.WritePanel);

    /// <summary>
    /// The block is written as a string because one product labels blocks with digits and another
    /// with letters. A Column&lt;int&gt; could not hold both.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.NPXFile,
        Description =
            "Dilution block. For product ExploreHT possible values are 1, 2, 3, 4, 5, 6, 7 and 8. For product Explore3073 possible values are A, B, C, D",
        Scope = ColumnScope.Block,
        Example = "1, A",
        Reference = "D7206"
    )]
    public static readonly ParquetColumn Block =
        new(new Column<string>("Block"), ParquetWriters.WriteBlock);

    /// <summary>
    /// This is an int column, so "NA" has no null to map to. Zero stands for NA, and any count
    /// greater than zero is copied from the count file. The header is "Count", singular. The
    /// RawCounts column further down, by contrast, keeps counts for excluded assays as well.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.NPXFile,
        Description =
            "0: NA. Datapoint is for assay that did not pass Lorlemex’s batch release quality control<br>> 0: Same integer as in corresponding record in count column of counts file.",
        Scope = ColumnScope.Datapoint,
        Example = "2641",
        Reference = "count file"
    )]
    public static readonly ParquetColumn Counts =
        new(new Column<int>("Count"), ParquetWriters.WriteCounts);

    /// <summary>
    /// A worked example of the description: a datapoint count of 1000 against an extension-control
    /// count of 4000 in the same sample and block gives log2(1000/4000) = log2(0.25) = -2. The
    /// double type lets NaN mark rows that failed QC or belong to assays that failed release,
    /// instead of using a sentinel number.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.NPXFile,
        Description =
            "The 2-logarithm of the ratio between the Count value for the datapoint and the Count value for the Extension control assay in the same block and for the same sample.<br>Value is NaN for assays that did not meet Lorlemex’s quality control criteria for batch release, and for datapoints which have failed on a sample-block and/or plate-block level.",
        Scope = ColumnScope.Datapoint,
        Example = "-1.94701",
        Reference = "D2490 4.2.2 item 3",
        TypeOfCanBeNaN = "3"
    )]
    public static readonly ParquetColumn ExtNpx =
        new(new Column<double>("ExtNPX"), ParquetWriters.WriteExtNpx);

    /// <summary>
    /// NPX follows the project's chosen normalization, except that bimodal assays always use plate
    /// control. For a plate-control project, this column therefore matches PCNormalizedNPX row for
    /// row, including the NaN rows.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.NPXFile,
        Description =
            "NPX for project chosen normalization. Bimodal assays are always plate control normalized.<br>Value is NaN for assays that did not meet Lorlemex’s quality control criteria for batch release, and for datapoints which have failed on a sample-block and/or plate-block level.",
        Scope = ColumnScope.Datapoint,
        Example = "1.735509",
        Reference = "D6768",
        TypeOfCanBeNaN = "3"
    )]
    public static readonly ParquetColumn Npx =
        new(new Column<double>("NPX"), ParquetWriters.WriteNpx);

    /// <summary>
    /// This string column records which normalization produced the NPX value on the same row. It
    /// must stay consistent with WriteNpx: EXCLUDED goes with the assays that failed batch release,
    /// whose NPX is NaN.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.NPXFile,
        Description =
            "Plate control or Intensity or EXCLUDED (only assays that did not meet Lorlemex’s quality control criteria for batch release can have EXCLUDED and is always EXCLUDED). Always plate control for bimodal assays. Remaining assays are normalized with project-selected normalization.",
        Scope = ColumnScope.Datapoint,
        Example = "Plate control",
        Reference = "D6768",
        TypeOfCanBeNaN = "3"
    )]
    public static readonly ParquetColumn Normalization =
        new(new Column<string>("Normalization"), ParquetWriters.WriteNormalization);

    /// <summary>
    /// The plate-control NPX is written regardless of the project setting. The two NPX columns
    /// differ only for intensity-normalized projects.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.NPXFile,
        Description =
            "Plate control (PC) normalized NPX. This column is independent of the normalization type chosen for the project. The values in this column will be identical to the values in the NPX column if Plate Control normalization has been chosen for the project. The values in this column will be different from the values in the NPX column if Intensity normalization has been chosen for the project. <br>Value is NaN for assays that did not meet Lorlemex’s quality control criteria for batch release, and for datapoints which have failed on a sample-block and/or plate-block level.",
        Scope = ColumnScope.Datapoint,
        Example = "1.735509",
        Reference = "D2490 4.2.2 item 4",
        TypeOfCanBeNaN = "3"
    )]
    public static readonly ParquetColumn PcNormalizedNpx =
        new(new Column<double>("PCNormalizedNPX"), ParquetWriters.WritePcNormalizedNpx);

    /// <summary>
    /// AssayQC is the text form of the AssayQCWarn integer in the extended file, with a strict
    /// mapping: 0 gives NA, 1 gives PASS and 2 gives WARN. WriteAssayQc and WriteAssayQcWarn must
    /// agree for every row. If either mapping changes, the two columns must change together.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.NPXFile,
        Description =
            "This column gives a string representation of the AssayQCWarn column. There are three possible values, each with a 1-to-1 mapping to the integer values in AssayQCWarn in the Extended NPX file. <br><br>NA: This datapoint is for an assay that did not meet Lorlemex’s quality control criteria for batch release or for an internal control assay or for an assay on a plate without any passed negative controls that can be used to perform assay QC. Value is NA if and only if AssayQCWarn==0.<br><br>PASS: This datapoint does not have an assay warning on a plate level. Value is PASS if and only if AssayQCWarn==1.<br><br>WARN: This datapoint has an assay warning on a plate level. Value is WARN if and only if AssayQCWarn==2.",
        Scope = ColumnScope.Datapoint,
        Example = "PASS",
        Reference = "D8493"
    )]
    public static readonly ParquetColumn AssayQC =
        new(new Column<string>("AssayQC"), ParquetWriters.WriteAssayQc);

    /// <summary>
    /// The text is derived from three integers. If SampleBlockQCFail or BlockQCFail is above 1, the
    /// value is FAIL whatever the warning is. If both are 1, a warning of 3 gives WARN and a
    /// warning of 1 gives PASS. If all three are 0, the value is NA. For example, a fail value of
    /// 1, a block value of 2 and a warning of 0 gives FAIL. WriteSampleQc must keep this mapping in
    /// step with the three Extended-profile integer columns.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.NPXFile,
        Description =
            "This column gives a string representation of the overall QC status for this sample in this block. It has a strict mathematical mapping to the combination of SampleBlockQCWarn, SampleBlockQCFail and BlockQCFail in the Extended NPX file.<br>There are four possible values: NA, PASS, WARN, FAIL. In each block, each unique SampleID will have the same value in this column for all assays that did meet Lorlemex’s quality control criteria for batch release. Assays that did not meet these criteria will have value NA. In other words, each SampleID can have at most one non-NA SampleQC value in each block.<br><br>NA: This datapoint represents an assay that did not meet Lorlemex’s quality control criteria for batch release and does not have a QC status. Value is NA if and only if SampleBlockQCWarn==0 and SampleBlockQCFail==0 and BlockQCFail==0.<br><br>PASS: The sample has passed all QC checks in the sample dimension in this QC unit. Value is PASS if and only if SampleBlockQCFail == 1 and BlockQCFail == 1 and SampleBlockQCWarn < 2.<br><br>WARN: The sample has a warning on the sample - block level. Value is WARN if and only if SampleBlockQCFail == 1 and BlockQCFail == 1 and SampleBlockQCWarn >= 2<br><br>FAIL: The sample has failed, either on the sample - block level or for the entire block and plate. Value is FAIL if and only if SampleBlockQCFail > 1 or BlockQCFail > 1, where the “or” is inclusive.<br>Note: SampleBlockQCWarn is not needed to determine if the value is FAIL. SampleBlockQCWarn can be 0, 1 or > 1 for datapoints that have failed.",
        Scope = ColumnScope.Datapoint,
        Example = "PASS",
        Reference = "D8493"
    )]
    public static readonly ParquetColumn SampleQC =
        new(new Column<string>("SampleQC"), ParquetWriters.WriteSampleQc);

    /// <summary>
    /// The version of the software that produced the export, written as an X.Y.Z string. It is
    /// scoped per run unit, so it repeats on every row.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.NPXFile,
        Description = "The semantic version X.Y.Z of the software that was used to produce the data",
        Scope = ColumnScope.RunUnit,
        Example = "1.0.0"
    )]
    public static readonly ParquetColumn SoftwareVersion =
        new(new Column<string>("SoftwareVersion"), ParquetWriters.WriteSoftwareVersion);

    /// <summary>
    /// The name of the producing software, as a string. Together with SoftwareVersion, it
    /// identifies the producing build on each row.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.NPXFile,
        Description = "Software name. Possible values are NPX Map or NPX Map CLI",
        Scope = ColumnScope.RunUnit,
        Example = "NPX Map"
    )]
    public static readonly ParquetColumn SoftwareName =
        new(new Column<string>("SoftwareName"), ParquetWriters.WriteSoftwareName);

    /// <summary>
    /// Records the version of the reference data archive used for QC. This is kept apart from
    /// SoftwareVersion because the two can change independently.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.NPXFile,
        Description =
            "The version X.Y.Z of the Panel Data Archive that was used for the QC.",
        Scope = ColumnScope.RunUnit,
        Example = "1.0.0"
    )]
    public static readonly ParquetColumn PanelDataArchiveVersion =
        new(new Column<string>("PanelDataArchiveVersion"), ParquetWriters.WritePanelDataArchiveVersion);

    /// <summary>
    /// Copied from the run unit's run_metadata.json. It describes the preprocessing step, not the
    /// software that wrote this export.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.NPXFile,
        Description =
            "The version of the preprocessing software as indicated in run_metadata.json for the run unit.",
        Scope = ColumnScope.RunUnit,
        Example = "1.0.0"
    )]
    public static readonly ParquetColumn PreProcessingVersion =
        new(new Column<string>("PreProcessingVersion"), ParquetWriters.WritePreProcessingVersion);

    /// <summary>
    /// The name of the preprocessing software, read per run unit. It can name a different tool from
    /// SoftwareName above.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.NPXFile,
        Description =
            "name of preprocessing software. Possible values: NPX Map CLI, NPX Map, ngs2counts",
        Scope = ColumnScope.RunUnit,
        Example = "NPX Map"
    )]
    public static readonly ParquetColumn PreProcessingSoftware =
        new(new Column<string>("PreProcessingSoftware"), ParquetWriters.WritePreProcessingSoftware);

    /// <summary>
    /// The instrument type string is taken as read from run_metadata.json. The description lists
    /// the expected values, but nothing in this declaration restricts the column to that list.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.NPXFile,
        Description =
            "NGS instrument type read from preprocessing run_metadata.json<br>" +
            "Possible values:<br>" +
            "Element Biosciences AVITI<br>" +
            "MGI Tech DNBSEQ T7<br>" +
            "Illumina NextSeq 550<br>" +
            "Illumina NextSeq 1000<br>" +
            "Illumina NextSeq 2000<br>" +
            "Illumina NovaSeq 6000<br>" +
            "Illumina NovaSeq X<br>" +
            "Illumina NovaSeq X Plus<br>" +
            "Ultima Genomics UG100",
        Scope = ColumnScope.RunUnit,
        Example = "Illumina NextSeq 2000"
    )]
    public static readonly ParquetColumn InstrumentType =
        new(new Column<string>("InstrumentType"), ParquetWriters.WriteInstrumentType);

    /// <summary>
    /// This is the first column in the extended profile. It holds a per-assay-per-plate coefficient
    /// of variation, stored as a fraction. For example, 0.101 means about 10.1 percent. Its
    /// TypeOfCanBeNaN value is "1", while the NPX-family columns use "3".
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.ExtendedNPXFile,
        Description = "Intra CV For chosen normalization, except always plate control for bimodal assays.<br>Value is NaN for assays that did not meet Lorlemex’s quality control criteria for batch release, for assays not included in CV calculations, and for datapoints which have failed on a sample-block and/or plate-block level.",
        Scope = ColumnScope.AssayPlate,
        Example = "0.101",
        Reference = "D2490 6.3.2",
        TypeOfCanBeNaN = "1"
    )]
    public static readonly ParquetColumn IntraCV =
        new(new Column<double>("IntraCV"), ParquetWriters.WriteIntraCv);

    /// <summary>
    /// InterCV has the same form as IntraCV, but is scoped to the assay across the whole project,
    /// so every row of an assay carries the same value. NaN also covers assays left out of CV
    /// calculations.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.ExtendedNPXFile,
        Description = "Inter CV For chosen normalization, except always plate control for bimodal assays.<br>Value is NaN for assays that did not meet Lorlemex’s quality control criteria for batch release, for assays not included in CV calculations, and for datapoints which have failed on a sample-block and/or plate-block level.",
        Scope = ColumnScope.AssayProject,
        Example = "0.201",
        Reference = "D2490 6.3.3",
        TypeOfCanBeNaN = "1"
    )]
    public static readonly ParquetColumn InterCV =
        new(new Column<double>("InterCV"), ParquetWriters.WriteInterCv);

    /// <summary>
    /// An integer code in which 0 means NA, 1 means PASS and any value above 1 means a warning. The
    /// detailed meaning of values above 1 is documented elsewhere. Only rows of type SAMPLE can be
    /// non-zero.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.ExtendedNPXFile,
        Description = "0: NA. This datapoint is not for type SAMPLE, or this datapoint is for an assay that did not meet Lorlemex’s quality control criteria for batch release.<br><br>1: PASS. This datapoint is for type SAMPLE and there is no warning on the sample-block level.<br><br>>1: WARN. This datapoint is for type SAMPLE and there is a warning on the sample-block level. For details on the interpretation of values greater than 1, see [Documentation of integer representation](#documentation-of-detailed-integer-representation-of-qc-status).",
        Scope = ColumnScope.Datapoint,
        Example = "1",
        Reference = ""
    )]
    public static readonly ParquetColumn SampleBlockQcWarn =
        new(new Column<int>("SampleBlockQCWarn"), ParquetWriters.WriteSampleBlockQcWarn);

    /// <summary>
    /// The sample-block failure code. Here 1 means not failed and any value above 1 means failed.
    /// It is one of the inputs that the SampleQC text must follow.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.ExtendedNPXFile,
        Description = "0: NA. This datapoint is for an assay that did not meet Lorlemex’s quality control criteria for batch release.<br><br>1: PASS. This datapoint is not failed on a sample-block level.<br><br>>1: FAIL. This datapoint is failed on a sample-block level. For details on the interpretation of values greater than 1, see [Documentation of integer representation](#documentation-of-detailed-integer-representation-of-qc-status).",
        Scope = ColumnScope.Datapoint,
        Example = "1",
        Reference = ""
    )]
    public static readonly ParquetColumn SampleBlockQcFail =
        new(new Column<int>("SampleBlockQCFail"), ParquetWriters.WriteSampleBlockQcFail);

    /// <summary>
    /// The plate-block failure code, following the same 0, 1 and above-1 scheme as
    /// SampleBlockQcFail. If it is above 1, SampleQC is FAIL for that row.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.ExtendedNPXFile,
        Description = "0: NA. This datapoint is for an assay that did not meet Lorlemex’s quality control criteria for batch release.<br><br>1: PASS. This datapoint is not failed on a plate-block level.<br><br>>1: FAIL. This datapoint is failed on a plate-block level. For details on the interpretation of values greater than 1, see [Documentation of integer representation](#documentation-of-detailed-integer-representation-of-qc-status).",
        Scope = ColumnScope.Datapoint,
        Example = "1",
        Reference = ""
    )]
    public static readonly ParquetColumn BlockQcFail =
        new(new Column<int>("BlockQCFail"), ParquetWriters.WriteBlockQcFail);

    /// <summary>
    /// Unlike the other QC integers, this code has exactly three values: 0, 1 and 2. These are the
    /// integers behind the AssayQC text column.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.ExtendedNPXFile,
        Description = "0: NA. This datapoint is for an assay that did not meet Lorlemex’s quality control criteria for batch release or internal control assay or for an assay on a plate without any passed negative controls that can be used to perform assay QC.<br><br>1: PASS. This datapoint does not have an assay warning on a plate level.<br><br>2: WARN. This datapoint has an assay warning on a plate level.<br><br>For more details see [Documentation of integer representation](#documentation-of-detailed-integer-representation-of-qc-status).",
        Scope = ColumnScope.Datapoint,
        Example = "1",
        Reference = ""
    )]
    public static readonly ParquetColumn AssayQcWarn =
        new(new Column<int>("AssayQCWarn"), ParquetWriters.WriteAssayQcWarn);

    /// <summary>
    /// This is the first column of the CLI data export profile. It holds the preprocessing run's
    /// UUID as a string, not as a Parquet UUID type.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.CliDataExportFile,
        Description = "A uuid. Unique run identifier created by preprocessing software and written to run_metadata.json",
        Scope = ColumnScope.RunUnit,
        Example = "8ca76722-d1fd-4a4a-a296-d77415675651"
    )]
    public static readonly ParquetColumn RunId =
        new(new Column<string>("RunID"), ParquetWriters.WriteRunId);

    /// <summary>
    /// The UUID of one count file. A single RunID can cover several run units, so these two columns
    /// together identify where a row came from.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.CliDataExportFile,
        Description = "A uuid. Unique run unit (count file) identifier created by preprocessing software and written to run_metadata.json",
        Scope = ColumnScope.RunUnit,
        Example = "8ca76722-d1fd-4a4a-a296-d77415675651"
    )]
    public static readonly ParquetColumn RunUnitId =
        new(new Column<string>("RunUnitID"), ParquetWriters.WriteRunUnitId);

    /// <summary>
    /// Taken from run_metadata.json. Where it comes from depends on the preprocessing path, and it
    /// can be the literal text NA rather than an empty value.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.CliDataExportFile,
        Description = "Written to run_metadata.json by preprocessing software.<br>" +
                      "For runs preprocessed with ngs2counts the string is copied from Illumina output RunParameters.xml.<br>" +
                      "For runs preprocessed with NPX Map and verb ultima the string is the name of the input run folder.<br>" +
                      "For runs preprocessed with NPX Map and verb fastq the string is an optional input with default NA.",
        Scope = ColumnScope.RunUnit,
        Example = "LJ111-1111_SS123456_NEU_INF"
    )]
    public static readonly ParquetColumn ExperimentName =
        new(new Column<string>("ExperimentName"), ParquetWriters.WriteExperimentName);

    /// <summary>
    /// A flowcell-style run identifier, kept as a string. Depending on the preprocessing path, it
    /// may be required input, optional input or copied from the instrument output.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.CliDataExportFile,
        Description = "Written to run_metadata.json by preprocessing software.<br>" +
                      "For runs preprocessed with ngs2counts the string is copied from Illumina output RunInfo.xml, field “Flowcell”.<br>" +
                      "For runs preprocessed with NPX Map and verb ultima the string is an optional input.<br>" +
                      "For runs preprocessed with NPX Map and verb fastq the string is a required input.",
        Scope = ColumnScope.RunUnit,
        Example = "HHCYVDRXY"
    )]
    public static readonly ParquetColumn RunIdentifier =
        new(new Column<string>("RunIdentifier"), ParquetWriters.WriteRunIdentifier);

    /// <summary>
    /// The instrument identifier, taken from run metadata. Some preprocessing paths default it to
    /// the text NA.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.CliDataExportFile,
        Description =
            "Written to run_metadata.json by preprocessing software. For runs preprocessed with ngs2counts the string is copied from Illumina output RunInfo.xml. For runs preprocessed with NPX Map the string is an input with default NA.",
        Scope = ColumnScope.RunUnit,
        Example = "A01234"
    )]
    public static readonly ParquetColumn InstrumentId =
        new(new Column<string>("InstrumentID"), ParquetWriters.WriteInstrumentId);

    /// <summary>
    /// Stored as an int, not as text. For single-library preprocessing the value is always 1. It
    /// pairs with Reads, whose totals are per library within RunID.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.CliDataExportFile,
        Description = "Read from run_metadata. “Library” is short for “pooled sequencing library”. For runs preprocessed with ngs2counts: The default for a NovaSeq6000 S4 flowcell with Xp workflow is to treat each lane as a separate library, giving a one-to-one mapping between lane and library, but the default can be overridden via option --library-mapping. A NovaSeq S4 flowcell with standard workflow can only sequence a single library, since the lanes are not separated.<br>" +
                      "For runs preprocessed with NPX Map: LibraryNumber will always be 1, since only one pooled sequencing library can be preprocessed at a time.",
        Scope = ColumnScope.RunUnit,
        Example = "1"
    )]
    public static readonly ParquetColumn LibraryNumber =
        new(new Column<int>("LibraryNumber"), ParquetWriters.WriteLibraryNumber);

    /// <summary>
    /// The index plate is a string because products use either letters or digits, as with Block.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.CliDataExportFile,
        Description =
            "Sample index plate, i.e. range of sample indices, for run unit. Can be 'A' or 'B' in Explore HT and '1', '2', '3', '4' for Explore 3072",
        Scope = ColumnScope.RunUnit,
        Example = "A"
    )]
    public static readonly ParquetColumn IndexPlate =
        new(new Column<string>("IndexPlate"), ParquetWriters.WriteIndexPlate);

    /// <summary>
    /// An int version of the sample-index scheme used in the counts file. It is scoped per run
    /// unit.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.CliDataExportFile,
        Description =
            "Sample index version used in counts file. Version is 2 or 5 for all Explore HT index plates and 1 for Explore3072 index plates",
        Scope = ColumnScope.RunUnit,
        Example = "2"
    )]
    public static readonly ParquetColumn SampleIndexVersion =
        new(new Column<int>("SampleIndexVersion"), ParquetWriters.WriteSampleIndexVersion);

    /// <summary>
    /// Stored as long rather than int. An int tops out at 2,147,483,647, and these are per-library
    /// totals, so a long leaves room for larger runs.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.CliDataExportFile,
        Description = "The total number of matched counts for the run unit (count file).",
        Scope = ColumnScope.Library,
        Example = "354689590"
    )]
    public static readonly ParquetColumn MatchedCounts =
        new(new Column<long>("MatchedCounts"), ParquetWriters.WriteMatchedCounts);

    /// <summary>
    /// Also a long, for the same range reason as MatchedCounts. Zero is a legitimate value for one
    /// preprocessing path, so 0 here does not mean a missing value.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.CliDataExportFile,
        Description =
            "Will be 0 for Ultima run data preprocessed with NPX Map verb ultima. For any other type of run data this is the total number of reads in the library with number LibraryNumber in run RunID.",
        Scope = ColumnScope.Library,
        Example = "638337024"
    )]
    public static readonly ParquetColumn Reads =
        new(new Column<long>("Reads"), ParquetWriters.WriteReads);

    /// <summary>
    /// A Parquet boolean. The example TRUE only shows how it displays. This column is what lets
    /// excluded run units appear in the CLI export alongside included ones.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.CliDataExportFile,
        Description =
            "Indicates whether run unit (count file) is included in or excluded from the project.",
        Scope = ColumnScope.RunUnit,
        Example = "TRUE"
    )]
    public static readonly ParquetColumn Included =
        new(new Column<bool>("Included"), ParquetWriters.WriteIncluded);

    /// <summary>
    /// This is the only DateTime column. The writer must therefore supply DateTime values, and
    /// ParquetSharp stores them as a timestamp type, not as the ISO text shown in the example.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.CliDataExportFile,
        Description =
            "Input read from preprocessing run_metadata.json, ISO DateTime",
        Scope = ColumnScope.RunUnit,
        Example = "2001-01-01 02:00:00"
    )]
    public static readonly ParquetColumn PreProcessingRunTimestamp =
        new(new Column<DateTime>("PreProcessingRunTimestamp"),
            ParquetWriters.WritePreProcessingRunTimestamp);


    /// <summary>
    /// An int flag per assay: 0 means released or internal control, 1 means failed batch release.
    /// Rows with 1 are the assays that show NaN or zero in the QC-dependent columns above.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.CliDataExportFile,
        Description =
            "0 represents an internal control or regular biomarker assay that passed batch release quality criteria.<br>1 represents an assay that failed batch release quality control criteria for the batch corresponding to the selected Data Analysis Reference Id.",
        Scope = ColumnScope.Assay,
        Example = "0",
        Reference = "D7206"
    )]
    public static readonly ParquetColumn AssayCategory =
        new(new Column<int>("AssayCategory"), ParquetWriters.WriteAssayCategory);

    /// <summary>
    /// Follows the same 0, 1 and above-1 scheme as the QC codes, but for systematic effects: 0
    /// means not checked, 1 means no flag, and above 1 means flagged. The detailed meaning of
    /// values above 1 is documented elsewhere.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.CliDataExportFile,
        Description = "0: NA. This datapoint has not been subject to checks for systematic effects.<br>1: PASS. This datapoint has no flag for any assay-level systematic effects on this plate.<br>>1: FLAG. This datapoint has a flag for one or more assay-level systematic effects on this plate. For more details see [Documentation of systematic effect integer representation](#documentation-of-detailed-integer-representation-of-systematic-effects).",
        Scope = ColumnScope.Datapoint,
        Example = "0",
        Reference = "D6768"
    )]
    public static readonly ParquetColumn AssaySystematicEffect =
        new(new Column<int>("AssaySystematicEffect"), ParquetWriters.WriteAssaySystematicEffect);

    /// <summary>
    /// The block-level counterpart of AssaySystematicEffect. It is raised when enough individual
    /// assays flag the same effect type, so it depends on the assay-level results.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.CliDataExportFile,
        Description =
            "The BlockSystematicEffect flags when a sufficiently high fraction of individual assays flag for the same type of systematic effect.<br>0: NA. This datapoint has not been subject to checks for systematic effects.<br>1: PASS. This datapoint has no flag for any block-level systematic effects on this plate.<br>>1: FLAG. This datapoint has a flag for one or more block-level systematic effects on this plate. For more details see [Documentation of systematic effect integer representation](#documentation-of-detailed-integer-representation-of-systematic-effects).",
        Scope = ColumnScope.Datapoint,
        Example = "0",
        Reference = "D6768"
    )]
    public static readonly ParquetColumn BlockSystematicEffect =
        new(new Column<int>("BlockSystematicEffect"), ParquetWriters.WriteBlockSystematicEffect);

    /// <summary>
    /// Computed like ExtNPX but without applying QC, so only excluded assays get NaN. Per the
    /// description, a plate-block should use either this column or ExtNPX throughout, never a mix.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.CliDataExportFile,
        Description =
            "An extension control assay normalized value which is calculated for all datapoints irrespective of their QC results.<br><br>Value is NaN for excluded assays.<br><br>All other datapoints have a numeric value. For analysis purposes, every data point within each plate-block combination must use the same unit (either NoQCExtValue or ExtNPX).",
        Scope = ColumnScope.Datapoint,
        Example = "-1.94701",
        Reference = "D6768",
        TypeOfCanBeNaN = "3"
    )]
    public static readonly ParquetColumn NoQcExtValue =
        new(new Column<double>("NoQCExtValue"), ParquetWriters.WriteNoQcExtValue);

    /// <summary>
    /// The value is NoQCExtValue minus the assay-plate median over PLATE_CONTROL wells. For
    /// example, -1.2 minus a median of -2.0 gives 0.8. A plate with no PLATE_CONTROL wells has no
    /// median, so the value is NaN.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.CliDataExportFile,
        Description =
            "A Plate Control normalized value which is calculated as NoQCExtValue subtracted by the assay-plate median NoQCExtValue of all PLATE_CONTROL irrespective of their QC results.<br><br>Value is NaN for excluded assays, and for plates without any wells annotated as PLATE_CONTROL. All other datapoints have a numeric value.<br><br>For analysis purposes, every data point within each plate-block combination must use the same unit (either NoQCPCNormalizedValue or PCNormalizedNPX).",
        Scope = ColumnScope.Datapoint,
        Example = "1.735509",
        Reference = "D6768",
        TypeOfCanBeNaN = "3"
    )]
    public static readonly ParquetColumn NoQcPcNormalizedValue =
        new(new Column<double>("NoQCPCNormalizedValue"), ParquetWriters.WriteNoQcPcNormalizedValue);

    /// <summary>
    /// The same scheme as above, but the median is taken over SAMPLE wells. For example, 0.3 minus
    /// a median of -0.2 gives 0.5. The writer method's name is referenced exactly as it is declared
    /// in ParquetWriters.
    /// </summary>
    [ParquetDescription(
        Profile = ExportProfile.CliDataExportFile,
        Description =
            "An Intensity normalized value which is calculated as NoQCExtValue subtracted by the assay-plate median NoQCExtValue of all SAMPLE irrespective of their QC results.<br><br>Value is NaN for excluded assays, and for plates without any wells annotated as SAMPLE. All other datapoints have a numeric value.<br><br>For analysis purposes, every data point within each plate-block combination must use the same unit (either NoQCIntensityNormalizedValue or IntensityNormalizedNPX).",
        Scope = ColumnScope.Datapoint,
        Example = "0.511097",
        Reference = "D6768",
        TypeOfCanBeNaN = "3"
    )]
    public static readonly ParquetColumn NoQcIntensityNormalizedValue =
        new(new Column<double>("NoQCIntensityNormalizedValue"),
            ParquetWriters.WriteNoQcIntensityNormalizeValue);

    /// <summary>
    /// From here on, no Profile is set in the attribute, so whatever default the attribute defines
    /// applies. This int column is headed "RawCount". It keeps counts for excluded assays, which
    /// the Count column reports as 0.
    /// </summary>
    [ParquetDescription(
        Description =
            "Raw counts of data points, includes counts for excluded assays",
        Scope = ColumnScope.Datapoint,
        Example = "1"
    )]
    public static readonly ParquetColumn RawCounts =
        new(new Column<int>("RawCount"), ParquetWriters.WriteRawCounts);

    /// <summary>
    /// A project-level string, repeated on every row.
    /// </summary>
    [ParquetDescription(
        Description =
            "Sample matrix set in project",
        Scope = ColumnScope.Project,
        Example = "Blood plasma"
    )]
    public static readonly ParquetColumn SampleMatrix =
        new(new Column<string>("SampleMatrix"), ParquetWriters.WriteSampleMatrix);

    /// <summary>
    /// The project's product type. Several descriptions above, such as Block, IndexPlate and
    /// SampleIndexVersion, depend on it.
    /// </summary>
    [ParquetDescription(
        Description =
            "Product type of project",
        Scope = ColumnScope.Project,
        Example = "ExploreHT"
    )]
    public static readonly ParquetColumn Product =
        new(new Column<string>("Product"), ParquetWriters.WriteProduct);

    /// <summary>
    /// The well number is derived from WellId using row-wise numbering. On a 96-well plate with 12
    /// columns, A1 gives 1, A12 gives 12 and B3 gives 15.
    /// </summary>
    [ParquetDescription(
        Description =
            "Integer identifier of well on 96-well plate with row-wise numbering.",
        Scope = ColumnScope.Sample,
        Example = "1",
        Reference = "Derived from WellId"
    )]
    public static readonly ParquetColumn WellIndex =
        new(new Column<int>("WellIndex"), ParquetWriters.WriteWellIndex);

    /// <summary>
    /// The header adds an ID suffix, giving "SampleSourcePlateID", which the field name lacks.
    /// </summary>
    [ParquetDescription(
        Description =
            "Identifier for sample source plate used in the lab protocol",
        Scope = ColumnScope.Plate,
        Example = "SS100124"
    )]
    public static readonly ParquetColumn SampleSourcePlate =
        new(new Column<string>("SampleSourcePlateID"), ParquetWriters.WriteSampleSourcePlate);

    /// <summary>
    /// Also suffixed in the file, as "SamplePlateID". The description says it is optional, so rows
    /// may lack a meaningful value.
    /// </summary>
    [ParquetDescription(
        Description =
            "Optional canonical identifier for plate used to invoke additional business rules for plate layouts",
        Scope = ColumnScope.Plate,
        Example = "SP100123"
    )]
    public static readonly ParquetColumn SamplePlate =
        new(new Column<string>("SamplePlateID"), ParquetWriters.WriteSamplePlate);

    /// <summary>
    /// The plate layout file name, as opposed to PlateID above, which holds the name with its
    /// extension removed.
    /// </summary>
    [ParquetDescription(
        Description =
            "The plate layout filename",
        Scope = ColumnScope.Plate,
        Example = "plate_layout_123"
    )]
    public static readonly ParquetColumn PlateName =
        new(new Column<string>("PlateName"), ParquetWriters.WritePlateName);

    /// <summary>
    /// This NPX value applies intensity normalization even when the project chose plate control.
    /// Bimodal assays remain plate-control normalized. It is a double, so NaN can mark failed rows,
    /// as in the other NPX columns.
    /// </summary>
    [ParquetDescription(
        Description =
            "NPX value displayed in **NPX** column of NPX file and Extended NPX file if intensity normalization has been chosen. NB: assays with bimodal distribution will always be plate control normalized.",
        Scope = ColumnScope.Datapoint,
        Example = "0.511097",
        Reference = "D2490 4.2.3 item 2",
        TypeOfCanBeNaN = "3"
    )]
    public static readonly ParquetColumn IntensityNormalizedNpx =
        new(new Column<double>("IntensityNormalizedNPX"), ParquetWriters.WriteIntensityNormalizedNpx);

    /// <summary>
    /// A combined sample-block QC status, stored as an int code.
    /// </summary>
    [ParquetDescription(
        Description =
            "QC status for sample-block",
        Scope = ColumnScope.Datapoint,
        Example = "0",
        Reference = ""
    )]
    public static readonly ParquetColumn SampleBlockQcStatus =
        new(new Column<int>("SampleBlockQCStatus"), ParquetWriters.WriteSampleBlockQcStatus);

    /// <summary>
    /// The panel detected automatically during preprocessing. It can be compared with Panel, which
    /// is the panel actually used for the run unit.
    /// </summary>
    [ParquetDescription(
        Description =
            "Automatically detected panel by preprocessing software, read from run_metadata.json",
        Scope = ColumnScope.RunUnit,
        Example = "Neurology"
    )]
    public static readonly ParquetColumn EstimatedPanel =
        new(new Column<string>("EstimatedPanel"), ParquetWriters.WriteEstimatedPanel);

    /// <summary>
    /// A project-scoped int that identifies which version of the normalization and QC method
    /// applies. The header embeds the reference name, so renaming it changes the exported header.
    /// </summary>
    [ParquetDescription(
        Description =
            "Normalization and QC in Lorlemex Explore HT 5X00",
        Scope = ColumnScope.Project,
        Example = "1"
    )]
    public static readonly ParquetColumn D6768Version =
        new(new Column<int>("D6768Version"), ParquetWriters.WriteD6768Version);

    /// <summary>
    /// The input data format of the preprocessing file, stored as a string per run unit.
    /// </summary>
    [ParquetDescription(
        Description =
            "Data format of preprocessing file",
        Scope = ColumnScope.RunUnit,
        Example = "CBCL"
    )]
    public static readonly ParquetColumn PreProcessingDataFormat =
        new(new Column<string>("PreProcessingDataFormat"), ParquetWriters.WritePreProcessingDataFormat);

    /// <summary>
    /// This last column stores an int code for the combination of preprocessing methods applied. It
    /// is per run unit.
    /// </summary>
    [ParquetDescription(
        Description =
            "Combinations of preprocessing methods applied on data",
        Scope = ColumnScope.RunUnit,
        Example = "0"
    )]
    public static readonly ParquetColumn PreProcessingMethod =
        new(new Column<int>("PreProcessingMethod"), ParquetWriters.WritePreProcessingMethod);
}
