/*
 * Converts CSV cell text into typed values for CsvHelper and holds the Markdown sections of the
 * CLI's built-in user guide. Each converter overrides DefaultTypeConverter.ConvertFromString,
 * which CsvHelper calls once per mapped cell, passing the raw text and the current row. Optional
 * columns turn blank text, and for some converters the exact text "NA", into null or into the
 * enum's default value. Unknown codes for assay type, block and panel throw
 * ExploreValidationException. The barcode converters also read the "data_analysis_ref_id" column
 * and the panel converter reads the "block" column, so those columns must be present in any file
 * mapped with them. The Readme class only holds string constants; the code that joins them into a
 * document is not in this file.
 */
using Lorlemex.NpxMap.Cli.Assets;
using Lorlemex.NpxMap.Common;
using CliFx;
using CsvHelper;
using CsvHelper.Configuration;
using CsvHelper.TypeConversion;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Globalization;

namespace Lorlemex.NpxMap.Cli;

/// <summary>
/// Reads the forward barcode column; null stands for excluded rows, blank cells and the literal
/// "NA".
/// </summary>
internal sealed class ForwardBarcodeTypeConverter : DefaultTypeConverter
{
    /// <summary>
    /// Returns the barcode text or null, and never throws on the barcode text itself. For example,
    /// on a row that is not excluded, "ACGT" returns "ACGT", while "", "   " or "NA" return null.
    /// On an excluded row the result is null whatever the cell contains. The return value is boxed
    /// as object, so the mapped member must accept a string or null.
    /// </summary>
    public override object? ConvertFromString(string? text, CsvHelper.IReaderRow row, MemberMapData memberMapData)
    {
        // An excluded data analysis reference id forces null before the barcode text is read, so
        // an excluded row never carries a barcode even when one is present.
        if (PanelDataParser.IsDarIdExcluded(row["data_analysis_ref_id"]))
        {
            // Returning here skips the text checks entirely, so nothing in the barcode cell can
            // override the exclusion.
            return null;
        }

        // "NA" is compared exactly and case-sensitively, so "na" passes through as a barcode
        // value.
        if (!string.IsNullOrWhiteSpace(text) && !string.Equals(text, "NA"))
        {
            // The text is returned untrimmed: a cell of " ACGT" keeps its leading space, because
            // IsNullOrWhiteSpace only rejects text that is entirely whitespace.
            return text;
        }

        // Reached for null, empty, whitespace-only and exactly "NA" cells. All of these collapse
        // to the same null, so a caller cannot tell which case occurred.
        return null;
    }
}

/// <summary>
/// Same rules as the forward barcode: null for excluded rows, blank cells and "NA".
/// </summary>
internal sealed class ReverseBarcodeTypeConverter : DefaultTypeConverter
{
    /// <summary>
    /// The logic is identical to ForwardBarcodeTypeConverter but kept in a separate class, so any
    /// change to the exclusion or "NA" rules must be made in both to keep forward and reverse
    /// barcodes consistent.
    /// </summary>
    public override object? ConvertFromString(string? text, IReaderRow row, MemberMapData memberMapData)
    {
        // Reads "data_analysis_ref_id" from the current row, so that column must exist in any file
        // mapped with this converter.
        if (PanelDataParser.IsDarIdExcluded(row["data_analysis_ref_id"]))
        {
            // An excluded row yields null before the barcode text is looked at.
            return null;
        }

        // The same exact, case-sensitive "NA" comparison as the forward converter: "NA" gives
        // null, while "Na" or "na" are returned as barcodes.
        if (!string.IsNullOrWhiteSpace(text) && !string.Equals(text, "NA"))
        {
            // Returned as-is, with no trimming or case change.
            return text;
        }

        // Covers blank, whitespace-only and "NA" cells on rows that are not excluded.
        return null;
    }
}

/// <summary>
/// Blank text gives null; any other text goes to AssayName.Parse, whose failures propagate to the
/// reader.
/// </summary>
internal sealed class AssayNameTypeConverter : DefaultTypeConverter
{
    /// <summary>
    /// Only blank text short-circuits to null. The text "NA" is not special here and is handed to
    /// AssayName.Parse like any other value.
    /// </summary>
    public override object? ConvertFromString(string? text, IReaderRow row, MemberMapData memberMapData)
    {
        // Whitespace-only cells count as blank, so "  " gives null rather than reaching the
        // parser.
        if (!string.IsNullOrWhiteSpace(text))
        {
            // The text reaches AssayName.Parse untrimmed, and the parsed value is returned boxed
            // as object.
            return AssayName.Parse(text);
        }

        // An empty, whitespace-only or null cell leaves the assay name null.
        return null;
    }
}

/// <summary>
/// Only the four lower-case codes are accepted; blank gives null, and anything else throws
/// ExploreValidationException.
/// </summary>
internal sealed class AssayTypeTypeConverter : DefaultTypeConverter
{
    /// <summary>
    /// The match is exact and case-sensitive, so "Assay", " assay" and "AMP_CTRL" all reach the
    /// throwing arm. The exception message includes the raw text, which helps locate the bad cell.
    /// </summary>
    private static AssayType GetAssayType(string assayType) =>
        assayType switch
        {
            "assay" => AssayType.Assay,
            "amp_ctrl" => AssayType.AmplificationControl,
            "inc_ctrl" => AssayType.IncubationControl,
            "ext_ctrl" => AssayType.ExtensionControl,
            _ => throw new ExploreValidationException($"Input cannot be converted to {nameof(AssayType)}: {assayType}"),
        };

    /// <summary>
    /// Returns a boxed AssayType or null. Validation failures surface as ExploreValidationException
    /// from GetAssayType, not as a CsvHelper conversion error.
    /// </summary>
    public override object? ConvertFromString(string? text, IReaderRow row, CsvHelper.Configuration.MemberMapData memberMapData)
    {
        // The blank check runs first so empty cells never reach the throwing arm of GetAssayType.
        if (!string.IsNullOrWhiteSpace(text))
        {
            // For example, "amp_ctrl" gives AssayType.AmplificationControl and "ext_ctrl" gives
            // AssayType.ExtensionControl.
            return GetAssayType(text);
        }

        // Unlike the limit and block converters, "NA" is not treated as blank here. It passes the
        // check above and is handed to GetAssayType.
        return null;
    }
}

/// <summary>
/// Blank or "NA" gives null, meaning no lower limit; other text must parse as an invariant-culture
/// double, e.g. "1.5" becomes 1.5 regardless of the machine locale, and otherwise double.Parse
/// throws.
/// </summary>
internal sealed class LowerLimitTypeConverter : DefaultTypeConverter
{
    /// <summary>
    /// The result is either null or a LowerLimit wrapping the parsed double. Callers rely on null
    /// to mean no lower limit was given.
    /// </summary>
    public override object? ConvertFromString(string? text, IReaderRow row, MemberMapData memberMapData)
    {
        // "NA" is matched exactly, so "na" or " NA" are not treated as missing and go on to
        // double.Parse.
        if (!string.IsNullOrWhiteSpace(text) && !string.Equals(text, "NA"))
        {
            // InvariantCulture keeps "." as the decimal separator; under a culture using "," the
            // text "1.5" would fail or misparse.
            return new LowerLimit(double.Parse(text, CultureInfo.InvariantCulture));
        }

        // Null is returned for null, blank and exact "NA" text.
        return null;
    }
}

/// <summary>
/// Blank text gives null; no format check is made here beyond that.
/// </summary>
internal sealed class LorlemexIdTypeConverter : DefaultTypeConverter
{
    /// <summary>
    /// Any non-blank text becomes a LorlemexId, untrimmed and not length-checked, so "abc" and "
    /// 123" are both accepted.
    /// </summary>
    public override object? ConvertFromString(string? text, IReaderRow row, MemberMapData memberMapData)
    {
        // Whitespace-only text counts as blank here.
        if (!string.IsNullOrWhiteSpace(text))
        {
            // The original text, including any surrounding spaces, is passed to the LorlemexId
            // constructor.
            return new LorlemexId(text);
        }

        // A missing id is represented as null, not as an empty LorlemexId.
        return null;
    }
}

/// <summary>
/// Turns the block column into a Block enum value. Unlike most converters in this file, a blank or
/// "NA" cell returns default(Block) rather than null, so an absent block is indistinguishable from
/// the enum's zero member.
/// </summary>
internal sealed class BlockTypeConverter : DefaultTypeConverter
{
    /// <summary>
    /// Digits "1" to "8" map to Block_1 to Block_8 and letters "A" to "D" map to Block.A to
    /// Block.D and "Reveal" maps to Block.Reveal (the block of Panel.Reveal); any other text,
    /// including lower-case letters, throws.
    /// </summary>
    private static Block GetBlock(string block) =>
        block switch
        {
            "1" => Block.Block_1,
            "2" => Block.Block_2,
            "3" => Block.Block_3,
            "4" => Block.Block_4,
            "5" => Block.Block_5,
            "6" => Block.Block_6,
            "7" => Block.Block_7,
            "8" => Block.Block_8,
            "A" => Block.A,
            "B" => Block.B,
            "C" => Block.C,
            "D" => Block.D,
            "Reveal" => Block.Reveal,
            _ => throw new ExploreValidationException($"Block cannot be converted: {block}"),
        };

    /// <summary>
    /// Worked cases: "3" gives Block.Block_3, "B" gives Block.B, "" or "NA" give default(Block),
    /// and "b" or "9" throw ExploreValidationException through GetBlock.
    /// </summary>
    public override object? ConvertFromString(string? text, IReaderRow row, MemberMapData memberMapData) =>
        string.IsNullOrWhiteSpace(text) || string.Equals(text, "NA") ? default(Block) : GetBlock(text);
}

/// <summary>
/// Turns the panel column into a Panel value. For the Explore HT spellings, the panel comes from
/// the same row's "block" column rather than from the panel text, so converting this column depends
/// on a second field. For example, panel "Explore HT" with block "5" gives Panel.Block_5, and panel
/// "Oncology" ignores the block entirely.
/// </summary>
internal sealed class PanelTypeConverter : DefaultTypeConverter
{
    /// <summary>
    /// Both spellings "Explore_HT" and "Explore HT" map through the block; every other name maps
    /// one-to-one, and an unknown name throws ExploreValidationException instead of returning null.
    /// </summary>
    private static Panel GetPanel(string panel, string block) =>
        panel switch
        {
            "Explore_HT" => GetPanel(block),
            "Explore HT" => GetPanel(block),
            "Cardiometabolic" => Panel.Cardiometabolic,
            "Inflammation" => Panel.Inflammation,
            "Oncology" => Panel.Oncology,
            "Neurology" => Panel.Neurology,
            "Cardiometabolic_II" => Panel.Cardiometabolic_II,
            "Inflammation_II" => Panel.Inflammation_II,
            "Oncology_II" => Panel.Oncology_II,
            "Neurology_II" => Panel.Neurology_II,
            "Reveal" => Panel.Reveal,
            _ => throw new ExploreValidationException($"Panel cannot be converted: {panel}"),
        };

    /// <summary>
    /// Only blocks "1" to "8" form panels here; letters "A" to "D", accepted by BlockTypeConverter,
    /// throw in this lookup.
    /// </summary>
    private static Panel GetPanel(string block) =>
        block switch
        {
            "1" => Panel.Block_1,
            "2" => Panel.Block_2,
            "3" => Panel.Block_3,
            "4" => Panel.Block_4,
            "5" => Panel.Block_5,
            "6" => Panel.Block_6,
            "7" => Panel.Block_7,
            "8" => Panel.Block_8,
            _ => throw new ExploreValidationException($"Panel cannot be converted: {block}"),
        };

    /// <summary>
    /// Empty or "NA" yields default(Panel) rather than null, so a missing panel cannot be told
    /// apart from the enum's zero value by the caller.
    /// </summary>
    public override object? ConvertFromString(string? text, IReaderRow row, MemberMapData memberMapData) =>
        string.IsNullOrWhiteSpace(text) || string.Equals(text, "NA") ? default(Panel) : GetPanel(text, row.GetField("block")!);
}

/// <summary>
/// A null cell throws because the id is required in the reference values file; an empty string is
/// not rejected here and is wrapped as-is.
/// </summary>
internal sealed class DarIdTypeConverter : DefaultTypeConverter
{
    /// <summary>
    /// The return type is non-nullable: the converter either returns a DarId or throws.
    /// Whitespace-only text is not rejected and becomes a DarId holding those spaces.
    /// </summary>
    public override object ConvertFromString(string? text, IReaderRow row, MemberMapData memberMapData)
    {
        // The null check and throw run before the DarId constructor, so the constructor never sees
        // null.
        return new DarId(text ?? throw new ExploreValidationException("DarId can't be null in reference values file"));
    }
}

/// <summary>
/// Blank text gives null; otherwise the text is wrapped unchanged.
/// </summary>
internal sealed class UniprotIdTypeConverter : DefaultTypeConverter
{
    /// <summary>
    /// Optional identifier: the value is either null or a UniprotId holding the raw text.
    /// </summary>
    public override object? ConvertFromString(string? text, IReaderRow row, MemberMapData memberMapData)
    {
        // Whitespace-only cells are treated like empty ones, while "NA" is not special and would
        // be wrapped as an id.
        if (!string.IsNullOrWhiteSpace(text))
        {
            // The text is not trimmed or validated, so any non-blank string is accepted as the id.
            return new UniprotId(text);
        }

        // A blank cell yields null, so a missing UniProt id stays absent rather than becoming an
        // empty id.
        return null;
    }
}

/// <summary>
/// Mirrors LowerLimitTypeConverter: blank or "NA" gives null, other text is parsed with the
/// invariant culture.
/// </summary>
internal sealed class UpperLimitTypeConverter : DefaultTypeConverter
{
    /// <summary>
    /// The result is null or an UpperLimit. A malformed number makes double.Parse throw rather than
    /// returning null.
    /// </summary>
    public override object? ConvertFromString(string? text, IReaderRow row, CsvHelper.Configuration.MemberMapData memberMapData)
    {
        // As with the lower limit, only the exact text "NA" counts as missing, so "na" goes on to
        // double.Parse.
        if (!string.IsNullOrWhiteSpace(text) && !string.Equals(text, "NA"))
        {
            // InvariantCulture makes "2.75" parse as 2.75 on every machine; a comma-decimal value
            // such as "2,75" is not read as 2.75.
            return new UpperLimit(double.Parse(text, CultureInfo.InvariantCulture));
        }

        // Null stands for an absent upper limit.
        return null;
    }
}

/// <summary>
/// The lot factor is required: null throws ExploreValidationException, while empty or non-numeric
/// text makes double.Parse throw instead.
/// </summary>
internal sealed class PlateControlLotFactorTypeConverter : DefaultTypeConverter
{
    /// <summary>
    /// The return type is non-nullable, so every successful call yields a PlateControlLotFactor.
    /// For example, "0.95" gives a factor wrapping 0.95.
    /// </summary>
    public override object ConvertFromString(string? text, IReaderRow row, MemberMapData memberMapData)
    {
        // The null check runs first and throws ExploreValidationException; only non-null text
        // reaches double.Parse with InvariantCulture.
        return new PlateControlLotFactor(
            double.Parse(text ?? throw new ExploreValidationException($"Tried to pass empty string to {nameof(PlateControlLotFactor)} struct"), CultureInfo.InvariantCulture));
    }
}

/// <summary>
/// Markdown sections of the built-in user documentation, kept as separate fields so they can be
/// assembled in any order.
/// </summary>
public static class Readme
{
    /// <summary>
    /// Interpolated raw string: SoftwareInformation.Current is read once, when Readme's static
    /// fields are initialized, so later changes to those values do not show up in the text. The
    /// indentation of the closing quotes is stripped from every line, so content lines must stay
    /// indented at least that far or the string will not compile.
    /// </summary>
    public static readonly string IntroParagraph =
        $"""
        # NPX™ Map CLI

        {SoftwareInformation.Current.CopyrightText}. 

        NPX™ Map CLI is a command-line interface (cli) for [Lorlemex® Explore HT](https://lorlemex.com/products-services/exploreht/), [Lorlemex® Explore 3072](https://lorlemex.com/products-services/explore/) and [Lorlemex® Reveal](https://lorlemex.com/products/lorlemex-reveal).
        The application is capable of performing quality control (QC), normalization and CV computations on NGS data and exporting the results on several supported formats.

        {SoftwareInformation.Current.Description}

        """;

    /// <summary>
    /// Plain raw string with Markdown tables. Every table row must keep the same number of
    /// pipe-separated cells as its header row, or Markdown renderers will not treat the row as part
    /// of the table. The padding is only for source readability.
    /// </summary>
    public static readonly string TerminologyAndDocumentationParagraph =
        """
        ## Lorlemex NPX Map Software terminology and documentation

        For detailed descriptions of software terminology and output files, please refer to the user guide for NPX™ Map software found [here](https://lorlemex.com/resources-support/document-download-center/#manuals-instructions), which shares the same software library for normalization, QC and output file generation as the CLI.

        | Terminology       | Description                                                                                                                          |
        |-------------------|--------------------------------------------------------------------------------------------------------------------------------------|
        | Preprocessing     | Conversion of next generation sequencing (NGS) output to counts per Lorlemex Explore index-barcode sequence.                            |
        | Plate layout file | A csv-file containing sample ID and sample type per well of one 96-well plate.                                                       |
        | Run unit          | The data found in a single counts file, corresponding to one 96-well plate and one Explore HT block or one Explore3072/Reveal panel. |

        ### Output files

        | Output file          | Description                                                                                                                                     |
        |----------------------|-------------------------------------------------------------------------------------------------------------------------------------------------|
        | NPX file             | A parquet-file with one record per combination of sample/control/external control and assay/internal control.                                   |
        | Extended NPX file    | A parquet-file containing the same columns as the NPX file with additional columns.                                                             |
        | CLI Data Export file | A parquet-file containing the same columns as the extended NPX file with additional columns and records for empty wells and excluded run units. |

        """;

    /// <summary>
    /// The blank line before the closing quotes leaves the string ending in a single newline. This
    /// separates this section from whatever is appended after it, which matters for the Markdown
    /// heading that follows.
    /// </summary>
    public static readonly string RequirementsParagraph =
        """
        ## Requirements

        The program has the following system requirements:

        1. A reasonably new Linux operating system. Supported distributions are LTS version of Ubuntu (ex. 22.04 and 24.04) and RHEL (8, 9). Most other modern Linux distributions should work as well, but are not tested by Lorlemex.
        2. [Docker](https://www.docker.com/)/[Podman](https://podman.io/) or [Apptainer](https://apptainer.org/), depending on which container image is used.

        """;

    /// <summary>
    /// Only a heading and one sentence. The "###" subsections in ApptainerParagraph and
    /// ContainerParagraph sit one level below this "##" heading, so they read correctly when placed
    /// after it.
    /// </summary>
    public static readonly string InstallationParagraph =
        """
        ## Installation

        The supported ways of running the CLI are with Docker/Podman or Apptainer.

        """;

    /// <summary>
    /// Two "###" headings appear in a row, so the install subsection is at the same level as the
    /// Apptainer heading rather than nested under it.
    /// </summary>
    public static readonly string ApptainerParagraph =
        """
        ### Apptainer

        ### Installing the container image

        Extract the zip file containing the CLI Apptainer .sif image.

        The NPX Map CLI container is invoked through the `apptainer run` command:

        ```bash
        apptainer run npx-map-cli.sif info
        ```

        """;

    /// <summary>
    /// This raw string is not interpolated, so "${PWD}", "${USER}" and "&lt;VERSION&gt;" stay
    /// literal shell and placeholder text. Adding a "$" prefix would turn the braces into
    /// interpolation holes and break the commands. The "#panel-data-archive" link depends on the
    /// heading text in PanelDataArchiveParagraph.
    /// </summary>
    public static readonly string ContainerParagraph =
        """
        ### Docker or podman

        ### Installing the container image

        Extract the zip file containing the CLI Docker image and import it:

        ```bash
        docker load npx-map-cli.tar
        ```

        ```bash
        podman load -i npx-map-cli.tar
        ```

        The NPX Map CLI container is invoked through the `docker run` command:

        ```bash
        docker run --rm ghcr.io/lorlemex-proteomics/npx-map-cli:<VERSION> info
        ```

        For podman run the following command:

        ```bash
        podman run --rm ghcr.io/lorlemex-proteomics/npx-map-cli:<VERSION> info
        ```

        where VERSION is the downloaded version of the npx-map-cli such as `1.0.0`.

        ### Running the container while bind mounting the host file system

        This does not apply for most Apptainer workflows, see [Apptainer documentation](https://apptainer.org/docs/user/latest/) for more info.

        The following command processes a run definition on json format `runs.json` and outputs a parquet export file in the same
        directory. Please note that relative/absolute file paths referenced in the json file must also exist within the
        bind mounted directory for them to be visible to the container. The user argument is necessary to keep the file
        ownership of the generated parquet file to the user executing the container. For Podman change `docker` to `podman`.
        Please see [section](#panel-data-archive) about configuring the necessary panel data archive file.

        ```bash
        docker run --rm \
            --mount type=bind,source="${PWD}",target=/data \
            -u $(id -u ${USER}):$(id -g ${USER}) \
            ghcr.io/lorlemex-proteomics/npx-map-cli:<VERSION> runs -i /data/runs.json -o /data/ -p /data/NPXMap_PanelDataArchive_<VERSION>.dat
        ```

        """;

    /// <summary>
    /// The "#panel-data-archive" link is a Markdown anchor generated from the "## Panel Data
    /// Archive" heading. Renaming that heading breaks this link and the matching one in
    /// ContainerParagraph.
    /// </summary>
    public static readonly string MigrationParagraph =
        """
        ## Migration guide for explore-cli users

        Users coming from `explore-cli` 1.x and 2.x will need to adjust their CLI arguments to be able to use NPX Map CLI.

        The differences are as follows:

        * The `create` and `export` verbs have been moved to the `project` subcommand and are complemented with the `runs` verb that takes a json file describing NGS runs and outputs a NPX parquet file.
          * The runs input json file is a subset of the old project json format, old project json files that worked in explore-cli **also work** in NPX Map CLI.
          * Since no intermediate project is created the user must choose the desired NPX output file directly when using the `runs` verb.
        * NPX Map CLI manages panel data differently than explore-cli, see relevant [section](#panel-data-archive) about Panel Data Archive files for more details.

        Please note that counts folders generated with NPX Map CLI are **not compatible** for processing with explore-cli 1.x and 2.x.
        Counts generated with `ngs2counts` can still be processed with explore-cli.

        """;

    /// <summary>
    /// The heading text here produces the "#panel-data-archive" anchor used by other sections. The
    /// versioning and environment-variable rules described are text only; nothing in this string
    /// checks or enforces them.
    /// </summary>
    public static readonly string PanelDataArchiveParagraph =
        """
        ## Panel Data Archive

        NPX™ Map CLI requires panel reference data in the form of a Panel Data Archive file in order to perform QC and normalization on NGS data. 
        The file is distributed together with the NPX™ Map CLI software.

        The archive file can be made accessible to npx map in one of two ways:

        * Adding the `-p` or `--panel-data-archive` argument to the CLI verbs requiring it. The argument must specify either an absolute or relative path to the panel data archive file to use.
        * Setting the `NPX_MAP_PANEL_DATA_ARCHIVE` environment variable before running the CLI software. The value must be a valid absolute file path pointing to the panel data archive file to use.

        The `info` verb can be used to verify that a panel data archive file is correctly configured and display information about its contents.

        ### Versioning

        Panel data archives are versioned in the same manner as the software.
        A specific version of the software can utilize panel data archive that is of the same version or higher allowing for running with newer panel data than was initially provided with the software.
        Version strings only differing in the third digit (patch version) are treated as the same version for compatibility checks, i.e. version `1.0.1` is treated as equal to version `1.0.0`.

        The `minimumSoftwareVersion` specifies how old the software can be and still utilize the panel data archive in question.

        """;

    /// <summary>
    /// Documents the log-level environment variable and its values as text; this string does not
    /// read the variable. Keep the listed values in step with the code that does read it.
    /// </summary>
    public static readonly string LoggingParagraph =
        """
        ## Logging

        The program writes logs to `STDOUT` that can be redirected to a file if need be. The log level can be controlled with the 
        environment variable `LORLEMEX_LOG_LEVEL` and has the following values where `warn` is default:

        * trace
        * debug
        * info
        * warn
        * error

        Should an unrecognized environment value be set the default log level `warn` will be used.

        The log level can be passed to the container with the respective argument for each container runtime:

        ### Docker

        ```bash
        docker run --rm -e LORLEMEX_LOG_LEVEL=info ghcr.io/lorlemex-proteomics/npx-map-cli:<VERSION> --help
        ```

        ### Apptainer

        ```bash
        apptainer run --env LORLEMEX_LOG_LEVEL=info npx-map-cli.sif info
        ```

        """;

    /// <summary>
    /// The directory tree uses box-drawing characters, so the source must stay in an encoding that
    /// keeps them intact. The soft cap figure is stated as 512 = 64 plates × 8 blocks.
    /// </summary>
    public static readonly string ProjectParagraph =
        """
        ## Explore projects

        The program performs operations on a group of one or more NGS runs called a project. The run units in a project are
        normalized and quality controlled together. By grouping related plates/run units together the software can ensure data
        is correct and changes are applied in a consistent manner.

        The project data format is interchangeable with the Lorlemex NPX Map desktop software under the following conditions:

        * The version of the software opening the project is greater than or equal to the one generating it.
        * The version of the software opening the project is less than the one generating it but no breaking changes has been
          introduced between the versions. Breaking changes include:
          * Updated reference values
          * Updated QC and normalization specification
          * Underlying project data format changes

        ### Project data format 

        The structure of a project looks something like this:

        ```
        .
        ├── checksum.txt
        ├── data
        │   ├── 0599f530ca6b4293be699dd437e29779.gz
        │   ├── 28885fb59b0049a0a8c90bafda6e62d9.gz
        │   ├── 320518807f5945708ad1b1d4eadf69a5.gz
        │   ├── 40b427846c444183ba16458432ca3a7c.gz
        │   ├── 665a1d32f3794fdba1ab0229c23a456e.gz
        │   ├── 9c012bb8d50b4fa08ecc8229433315f7.gz
        │   ├── d23a32692c7240809cf781beea452fd9.gz
        │   └── efe0f80c44b2412b8b527aed1222b7f1.gz
        └── project.oep
        ```

        | Directory/File  | Description                                                                        |
        |-----------------|------------------------------------------------------------------------------------|
        | checksum.txt    | File containing checksum for ensuring validity of other project files.             |
        | data            | Directory containing the compressed run units that have been added to the project. |
        | project.oep     | File containing the main project information.                                      |

        The maximum supported amount of run units in a project is soft capped at 512 (64 full plates of all 8 blocks).

        """;

    /// <summary>
    /// The verb list itself is appended after this heading by whatever assembles the document.
    /// </summary>
    public static readonly string VerbsParagraph =
        $"""
        ## Verbs

        The CLI is divided into several smaller functions called verbs. Each verb is responsible for performing a specific
        action in the Lorlemex NPX Map workflow. The available verbs are the following:

        """;


    /// <summary>
    /// Introduces the export columns but contains no table itself. The five bullets describe the
    /// headings Name, Scope, Type, Example and Description that a column table is expected to use.
    /// </summary>
    public static readonly string ParquetParagraph =
        """
        ## CLI Data Export file (Apache Parquet)

        The parquet file contains multiple columns and here follows a table explaining each column. 

        * The **Name** column presents the column names in the parquet file.
        * The **Scope** column present which level the data occurs. For example if the scope is project, then that value applies to the whole project. If the scope value instead is datapoint then the value is unique for each datapoint.
        * The **Type** column presents the data type of the values in the column.
        * The **Example** column presents an example of what the data in the column could look like.
        * The **Description** column provides a small description of the column.

        """;

    /// <summary>
    /// Each QC column value is a sum of distinct powers of two, so it can be decoded by bit masks;
    /// e.g. warnings 8 and 4 give 12, and 12 &amp; 8 is non-zero.
    /// </summary>
    public static readonly string IntegerRepresentationQCStatusParagraph =
        """

        ## Documentation of detailed integer representation of QC status

        Extended NPX file columns SampleBlockQCWarn, SampleBlockQCFail, BlockQCFail and AssayQCWarn together give the QC status of each datapoint on a sample, 
        block and assay level. The values are encoded using the same principle as the FLAG value in Sequence Alignment/Map format (SAM) files used to represent 
        aligned RNA and DNA sequences. 

        In each of the four columns, the value is the sum of the numeric representations of all the individual QC check results for that column and datapoint. 
        The numeric representation unambiguously encodes the complete QC status for the datapoint. The detailed interpretation of each value can be obtained either 
        programmatically, by bit-masking using the binary representation of each QC check, or manually, using the integer representations.

        | SampleBlockQCWarn QC check results                    | Integer representation | Binary representation |
        |-------------------------------------------------------|------------------------| ----------------------|
        | NA: The checks do not apply for this datapoint.       | 0                      | 00000                 |
        | PASS: All the checks pass for this datapoint.         | 1                      | 00001                 |
        | Warning due to low incubation control assay count     | 2                      | 00010                 |
        | Warning due to low amplification control assay count  | 4                      | 00100                 |
        | Warning due to low extension control assay count      | 8                      | 01000                 |
        | Warning due to low incubation control ratio in SAMPLE | 16                     | 10000                 |

        Important note: A datapoint for type SAMPLE which fails due to low incubation control count will not have a warning due to low incubation control count. 
        The same rule applies for amplification control assay and extension control assay. The failure will be indicated in the SampleBlockQCFail column.

        SampleBlockQCWarn Example 1: A regular sample has a warning due to both low extension control assay count and to low amplification control count. 
        The numeric representation is the sum of the individual representations for those two warnings: 8+4=12, so the value in the SampleBlockQCWarn column is 12.

        SampleBlockQCWarn Example 2: A Plate Control is not subject to the checks that can lead to a sample warning. The numeric representation for “The checks 
        do not apply for this datapoint” is 0, so the value in the SampleBlockQCWarn column is 0.

        | SampleBlockQCFail QC check results                                                 |Integer representation |Binary representation |
        |------------------------------------------------------------------------------------|-----------------------|----------------------|
        | NA: The checks do not apply for this datapoint.                                    | 0                     | 00000000             |
        | PASS: All the checks pass for this datapoint.                                      | 1                     | 00000001             |
        | Fail due to too low total counts for this sample                                   | 2                     | 00000010             |
        | Fail due to too low incubation control assay count for this sample                 | 4                     | 00000100             |
        | Fail due to too low amplification control assay count for this sample              | 8                     | 00001000             |
        | Fail due to too low extension control assay count for this sample                  | 16                    | 00010000             |
        | Fail due to this being a Plate Control with deviating internal control counts      | 32                    | 00100000             |
        | Fail due to this being a Negative Control with unexpected signal in regular assays | 64                    | 01000000             |
        | Fail due to this being an external control with low incubation control ratio       | 128                   | 10000000             |

        | BlockQCFail QC check results                   | Integer representation | Binary representation |
        |------------------------------------------------|------------------------|-----------------------|
        | NA: The checks do not apply for this datapoint | 0                      | 000                   |
        | PASS: All the checks pass for this datapoint   | 1                      | 001                   |
        | Fail due to too few passed Negative Controls   | 2                      | 010                   |
        | Fail due to too few passed Plate Controls      | 4                      | 100                   |

        | AssayQCWarn QC check results                          | Integer representation | Binary representation |
        |-------------------------------------------------------|------------------------|-----------------------|
        | NA: The checks do not apply for this datapoint.       | 0                      | 00                    |
        | PASS: All the checks pass for this datapoint.         | 1                      | 01                    |
        | Warning due to unexpected signal in Negative Controls | 2                      | 10                    |

        """;

    /// <summary>
    /// Flag values run from 2^0 to 2^12, so a full sum fits in 13 bits and in any integer column
    /// type of at least 16 bits.
    /// </summary>
    public static readonly string IntegerRepresentationSystematicEffectsParagraph =
        """

        ## Documentation of detailed integer representation of systematic effects

        Columns AssaySystematicEffect and BlockSystematicEffect together give the complete systematic effect information presented in the user interface of NPX Map. 
        The flags are intended as a starting point for further investigation and must not be interpreted as reports of confirmed systematic effects. 

        The systematic effects flags are first checked on a plate-assay level. An effect can flag on a plate-assay level without there being a plate-block level flag. 
        Multiple patterns can flag for the same assay, however some combinations are not possible, as explained below. 

        1.  All full plate patterns are checked before individual column or row effects, and if any full plate pattern flags then the row and column effect checks are not performed.
        2.  The full plate Column Gradient effect is checked before the full plate Four Column Pattern 1-3, and if the Column Gradient effect flags then the Four Column Pattern effect 
        checks are not performed.

        When an individual row or column effect is detected, the output does not include information about which row or column is affected. The four different full plate 
        Diagonal Gradient effects differ by shifts of the diagonal.

        The integer value of AssaySystematicEffect is the sum of the numeric representations of all the individual check results for the assay and plate.
         
        | AssaySystematicEffect systematic effect check results                                                                                                                                                     | Integer representation | Binary representation |
        |-----------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------------|------------------------|-----------------------|
        | NA: The checks do not apply for this datapoint. Checks do not apply for internal control assays, nor for assays that did not pass batch release QC criteria, nor for assays where NPX data in unavailable | 0                      | 0000000000000         |
        | PASS: The checks apply for this assay and datapoint, and no effect is flagging for this assay and plate                                                                                                   | 2^0                    | 0000000000001         |
        | Full plate Column Gradient                                                                                                                                                                                | 2^1                    | 0000000000010         |
        | Full plate Row Gradient                                                                                                                                                                                   | 2^2                    | 0000000000100         |
        | Full plate Diagonal Gradient 1                                                                                                                                                                            | 2^3                    | 0000000001000         |
        | Full plate Diagonal Gradient 2                                                                                                                                                                            | 2^4                    | 0000000010000         |
        | Full plate Diagonal Gradient 3                                                                                                                                                                            | 2^5                    | 0000000100000         |
        | Full plate Diagonal Gradient 4                                                                                                                                                                            | 2^6                    | 0000001000000         |
        | Full plate Alternating Column Pattern                                                                                                                                                                     | 2^7                    | 0000010000000         |
        | Full plate Four Column Pattern 1 flags but not the Column Gradient                                                                                                                                        | 2^8                    | 0000100000000         |
        | Full plate Four Column Pattern 2 flags but not the Column Gradient                                                                                                                                        | 2^9                    | 0001000000000         |
        | Full plate Four Column Pattern 3 flags but not the Column Gradient                                                                                                                                        | 2^10                   | 0010000000000         |
        | Individual Column Effect flags but none of the full plate effects flag                                                                                                                                    | 2^11                   | 0100000000000         |
        | Individual Row Effect flags bug none of the full plate effects flag                                                                                                                                       | 2^12                   | 1000000000000         |

        The block-level systematic effect is a summary of the assay-level flags. The block-level effects flag when a sufficiently high fraction of individual assays in that block flag 
        for the same type of systematic effect. The integer value of BlockSystematicEffect is the sum of the numeric representations of all the individual check results for the block and plate.

        | BlockSystematicEffect systematic effect check results                                                   | Integer representation | Binary representation |
        |---------------------------------------------------------------------------------------------------------|------------------------|-----------------------|
        | 0: NA. This datapoint is not subject to checks for systematic effects                                   | 0                      | 0000000000000         |
        | 1: PASS. For this plate, no assay-level effect flags for a significant fraction of assays in this block | 2^0                    | 0000000000001         |
        | Full plate Column Gradient flags for a significant fraction of assays                                   | 2^1                    | 0000000000010         |
        | Full plate Row Gradient flags for a significant fraction of assays                                      | 2^2                    | 0000000000100         |
        | Full plate Diagonal Gradient 1 flags for a significant fraction of assays                               | 2^3                    | 0000000001000         |
        | Full plate Diagonal Gradient 2 flags for a significant fraction of assays                               | 2^4                    | 0000000010000         |
        | Full plate Diagonal Gradient 3 flags for a significant fraction of assays                               | 2^5                    | 0000000100000         |
        | Full plate Diagonal Gradient 4 flags for a significant fraction of assays                               | 2^6                    | 0000001000000         |
        | Full plate Alternating Column Pattern flags for a significant fraction of assay                         | 2^7                    | 0000010000000         |
        | Full plate Four Column Pattern 1 flags for a significant fraction of assays                             | 2^8                    | 0000100000000         |
        | Full plate Four Column Pattern 2 flags for a significant fraction of assays                             | 2^9                    | 0001000000000         |
        | Full plate Four Column Pattern 3 flags for a significant fraction of assays                             | 2^10                   | 0010000000000         |
        | Individual Column Effect flags for a significant fraction of assays                                     | 2^11                   | 0100000000000         |
        | Individual Row Effect flags for a significant fraction of assays                                        | 2^12                   | 1000000000000         |

        """;
}
