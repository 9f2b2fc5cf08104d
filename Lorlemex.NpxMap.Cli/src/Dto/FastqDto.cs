/*
 * Reads the JSON input for the fastq verb into this class and turns it into a FastqDefinition.
 * ParseFromJsonFile deserializes the file, and Convert must then be called with the root that
 * relative paths are resolved against. Convert first runs ValidateInput, which checks that
 * InputType agrees with whichever of FastqFiles and FastqFolder is set and that a given folder
 * holds .fastq.gz or .fq.gz files. It then builds the file list, checks that each file exists and
 * copies the remaining settings across. Every rule broken in Convert is reported as a
 * CommandException.
 */
using System.Text.Json;
using System.Text.Json.Serialization;
using CliFx.Exceptions;
using Json.Schema.Generation;
using Lorlemex.NpxMap.PreProcessing;
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli.Dto;

[Title("Input definition for fastq verb")]
[Description("Perform batch calculations on FASTQ file(s)")]
public class FastqDto
{
    /// <summary>
    /// The required keyword makes System.Text.Json reject JSON that omits this property, while the
    /// schema attributes only shape the generated schema and are not checked during
    /// deserialization.
    /// </summary>
    [Description("How the FASTQ data to be processed is structured, can be a set of files, a directory of files or raw data over stdin")]
    [Required]
    public required FastqInputType InputType { get; set; }

    [Description("List of FASTQ files to process, must be used in conjunction with inputType = FastqFiles")]
    public List<string> FastqFiles { get; set; } = [];

    [Description("The directory of FASTQ files to process, must be used in conjunction with inputType = FastqFolder")]
    public string? FastqFolder { get; set; }

    [Description("The product type that was run")]
    [Required]
    public required ProductType ProductType { get; set; }

    [Description("The type of instrument that generated the FASTQ files")]
    [Required]
    public required InstrumentType InstrumentType { get; set; }

    [Description("The id of the instrument that generated the FASTQ files")]
    [Default("NA")]
    public string InstrumentId { get; set; } = "NA";

    [Description("Unique identifier for this specific run")]
    [Required]
    [MinLength(3), MaxLength(50)]
    [Pattern(@"^[A-Za-z0-9]*$")]
    public required string UniqueRunIdentifier { get; set; }
    
    [Description("The name of the experiment")]
    [Default("Unspecified")]
    public string ExperimentName { get; set; } = "NA";

    public FastqDefinition Convert(string root)
    {
        ValidateInput(root);

        // This is null when no folder is set, which after ValidateInput is the case for FastqFiles
        // and Stdin input.
        var folderInformation = FastqFolder != null ? new DirectoryInfo(FastqFolder.ResolveRelativePath(root)) : null;
        // Assume folders and resolve relative path from json file
        List<FileInfo> resolvedFilePaths = FastqFiles.Select(x => new FileInfo(x.ResolveRelativePath(root))).ToList();

        // Folder files are read only when no files were listed, and for Stdin both sources are
        // empty, so the definition gets no files; for example, a folder holding a.fastq.gz and
        // b.fq.gz gives two entries, with the .fastq.gz matches added before the .fq.gz ones.
        if (FastqFiles.Count == 0)
        {
            // No files specified, use files in directory instead
            resolvedFilePaths.AddRange(folderInformation?.GetFiles("*.fastq.gz") ?? []);
            resolvedFilePaths.AddRange(folderInformation?.GetFiles("*.fq.gz") ?? []);
        }

        // This check matters mainly for listed files, whose paths come straight from the JSON,
        // while folder files were just enumerated from disk.
        foreach (var file in resolvedFilePaths)
        {
            if (!file.Exists)
            {
                throw new CommandException($"FASTQ file {file} does not exist");
            }
        }

        return new FastqDefinition
        {
            InputType = InputType,
            FastqFiles = resolvedFilePaths,
            ProductType = ProductType,
            UniqueRunIdentifier = new RunIdentifier(UniqueRunIdentifier),
            InstrumentId = InstrumentId,
            InstrumentType = Enum.Parse<Lorlemex.NpxMap.Common.InstrumentType>(InstrumentType.ToString()),
            ExperimentName = ExperimentName
        };
    }

    /// <summary>
    /// The checks run in order and the first mismatch throws, so FastqFolder input that also lists
    /// files fails on the first check before the folder is ever looked at.
    /// </summary>
    private void ValidateInput(string root)
    {
        if (InputType != FastqInputType.FastqFiles && FastqFiles.Count != 0)
        {
            throw new CommandException($"FASTQ files were given for input method {InputType}");
        }

        if (InputType != FastqInputType.FastqFolder && FastqFolder != null)
        {
            throw new CommandException($"FASTQ folder were given for input method {InputType}");
        }

        if (InputType == FastqInputType.FastqFiles && FastqFiles.Count == 0)
        {
            throw new CommandException("FASTQ files were given for input method but no files were found");
        }

        if (InputType == FastqInputType.FastqFolder && FastqFolder == null)
        {
            throw new CommandException("FASTQ folder were given for input method but folder was found");
        }
        if (InputType == FastqInputType.Stdin)
        {
            if (FastqFiles.Count != 0 || FastqFolder != null)
            {
                throw new CommandException("Input method is stdin but files or folder were given");
            }
        }

        // A folder can only be set here for FastqFolder input; if the resolved folder is missing,
        // GetFiles throws DirectoryNotFoundException rather than CommandException.
        if (FastqFolder != null)
        {
            var folderInformation = new DirectoryInfo(FastqFolder.ResolveRelativePath(root));
            if (folderInformation.GetFiles("*.fastq.gz").Length == 0
                && folderInformation.GetFiles("*.fq.gz").Length == 0)
            {
                throw new CommandException("Input method is folder but there are no FASTQ files in the folder");
            }
        }
    }

    /// <summary>
    /// Any failure, including an unreadable file, malformed JSON, a missing required member or a
    /// null result, is rethrown as ExploreValidationException with the original exception as the
    /// inner one.
    /// </summary>
    public static FastqDto ParseFromJsonFile(FileInfo file, JsonSerializerOptions options)
    {
        try
        {
            var fileContent = File.ReadAllText(file.FullName);
            return JsonSerializer.Deserialize<FastqDto>(fileContent, options)
                   ?? throw new ExploreException("Could not parse fastq json input [" + fileContent + "]");
        }
        catch (Exception exception)
        {
            throw new ExploreValidationException("Input json format is not correct or could not be parsed", exception);
        }
    }
}
