/*
 * Either writes a fake Ultima run folder or validates one in OutputFolder, with Mergeable choosing
 * between the standard and mergeable variant of each TrimmerFileGenerator call.
 */
using CliFx;
using CliFx.Attributes;
using CliFx.Infrastructure;

namespace Lorlemex.NpxMap.Cli;

[Command("generate ultima", Description = "Generates an Ultima run folder with faked counts data.")]
public class GenerateUltimaCommand : ICommand
{
    [CommandOption("output-folder", 'o', IsRequired = true,
        Description = "File path to write to. Input to validate functionality")]
    public required DirectoryInfo OutputFolder { get; init; }

    [CommandOption("mergeable", 'm', IsRequired = false,
        Description = "Flag to generate mergeable runs for the command 'npx-map-cli ultima merge'")]
    public bool Mergeable { get; init; }

    [CommandOption("validate", 'v', IsRequired = false, Description = "Validate expected result from generated data.")]
    public bool Validate { get; init; }

    public ValueTask ExecuteAsync(IConsole console)
    {
        // Validate takes precedence, so nothing is written when it is set. The same Mergeable
        // value then decides which kind of run the folder is checked as.
        if (Validate)
        {
            ValidateRun(Mergeable);
        }
        else
        {
            Write(Mergeable);
        }

        return default;
    }

    private void Write(bool mergeable)
    {
        // Mergeable output is meant as input for the ultima merge command named in the option
        // description.
        if (mergeable)
        {
            TrimmerFileGenerator.WriteMerge(OutputFolder);
        }
        else
        {
            TrimmerFileGenerator.WriteStandard(OutputFolder);
        }
    }

    private void ValidateRun(bool mergeable)
    {
        if (mergeable)
        {
            TrimmerFileGenerator.ValidateMerge(OutputFolder);
        }
        else
        {
            TrimmerFileGenerator.ValidateStandard(OutputFolder);
        }
    }
}
