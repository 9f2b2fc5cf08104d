/*
 * Holds data for README sections and writes them as Markdown. VerbSection describes one CLI verb
 * and writes it to an IConsole as a heading, a header line, an option table, an optional
 * description and numbered bash examples. ParquetOption pairs a column name and type with its
 * ParquetDescriptionAttribute and exposes each field as a string, with null read as empty.
 * ParquetSection writes a table of those options to the process console, in a short or a long
 * form. Callers fill the lists before calling Print; the classes do no sorting or filtering.
 */
using CliFx.Attributes;
using CliFx.Infrastructure;
using Lorlemex.NpxMap.Exports;

namespace Lorlemex.NpxMap.Cli;

public class VerbSection
{
    public string Name { get; set; }
    public string Header { get; set; }
    public string Description { get; set; }
    public List<CommandOptionAttribute> Options { get; set; } = new();
    public List<string> Examples { get; set; } = new();

    /// <summary>
    /// Sections are written in a fixed order, and each ends with a blank line so that consecutive
    /// verbs stay separated.
    /// </summary>
    public void Print(IConsole console)
    {
        console.Output.WriteLine($"### Verb: {Name}");
        console.Output.WriteLine();
        console.Output.WriteLine(Header);
        console.Output.WriteLine();

        // With no options, the whole table, including its header rows, is left out.
        if (Options.Count != 0)
        {
            console.Output.WriteLine("| Short option | Long option | Required | Description |");
            console.Output.WriteLine("| -----------: | ----------- | -------- | ----------- |");

            foreach (var option in Options)
            {
                // For the required "input" option with short name 'i', this gives "| -i  | --input
                // | **yes**  | Path to project folder. |".
                console.Output.WriteLine(
                    $"| {PrintShortOpt(option)} | {PrintLongOpt(option)} | {PrintRequired(option)} | {option.Description} |"
                );
            }
        }

        if (!string.IsNullOrEmpty(Description))
        {
            console.Output.WriteLine();
            console.Output.WriteLine(Description);
        }

        if (Examples.Count != 0)
        {
            // The zero-based index from Select is shown plus one, so the first example is headed
            // "Example 1".
            foreach (var (example, index) in Examples.Select((value, index) => (value, index)))
            {
                console.Output.WriteLine();
                console.Output.WriteLine($"#### Example {index + 1}");
                console.Output.WriteLine();
                console.Output.WriteLine("```bash\n" + example + "\n```");
            }
        }

        console.Output.WriteLine();
    }

    private static string PrintShortOpt(CommandOptionAttribute option)
    {
        // ShortName is null when the option has none, and its ToString is then empty, so only
        // options with a short name get "-x ".
        if (!string.IsNullOrEmpty(option.ShortName.ToString()))
            return $"-{option.ShortName} ";

        // Three spaces match the width of "-x ", so rows with and without a short name line up in
        // the raw text.
        return "   ";
    }

    private static string PrintLongOpt(CommandOptionAttribute option)
    {
        if (!string.IsNullOrEmpty(option.Name))
            return $"--{option.Name} ";

        // An empty name gives an empty cell rather than a bare "--".
        return "";
    }

    private static string PrintRequired(CommandOptionAttribute option)
    {
        if (!option.IsRequired)
            return "no";

        // The trailing space mirrors the one added after short and long option text.
        return "**yes** ";
    }
}

public class ParquetOption
{
    public string? Name { get; set; }
    public string? Type { get; set; }
    public ParquetDescriptionAttribute? AttributeData { get; set; }
    public string? NameOpt => Name != null ? Name : "";
    public string? TypeOpt => Type != null ? Type : "";
    /// <summary>
    /// With no attribute, the scope falls back to ColumnScope's default value before conversion, so
    /// this is never built from null.
    /// </summary>
    public string? ScopeOpt => (AttributeData?.Scope ?? default(ColumnScope)).ToReadmeString();
    public string? ExampleOpt => AttributeData?.Example != null ? AttributeData.Example : "";
    public string? TypeCanBeNaNOpt => AttributeData?.TypeOfCanBeNaN != null ? AttributeData.TypeOfCanBeNaN : "";
    public string? ReferenceOpt => AttributeData?.Reference != null ? AttributeData.Reference : "";
    public string? DescriptionOpt => AttributeData?.Description != null ? AttributeData.Description : "";
}

public class ParquetSection
{
    public List<ParquetOption> Options { get; set; } = new();
    public List<string> Examples { get; set; } = new();
    /// <summary>
    /// Defaults to true, which prints the five-column table; setting it to false adds the Reference
    /// and TypeOfCanBeNaN columns.
    /// </summary>
    public bool Restricted { get; set; } = true;
    
    /// <summary>
    /// Writes to Console directly rather than to an IConsole, and an empty Options list prints
    /// nothing, not even the blank line.
    /// </summary>
    public void Print()
    {
        if (Options.Count != 0)
        {
            if (!Restricted)
            {
                Console.WriteLine("| Name | Scope | Type | Example | Description | Reference | TypeOfCanBeNaN |");
                Console.WriteLine("| ---- | ----- | ---- | ------- | ----------- | --------- | -------------- |");
                foreach (var option in Options)
                {
                    Console.WriteLine($"| {option.NameOpt} | {option.ScopeOpt} | {option.TypeOpt} | {option.ExampleOpt} | {option.DescriptionOpt} | {option.ReferenceOpt} | {option.TypeCanBeNaNOpt} |");
                }
            }
            else
            {
                Console.WriteLine("| Name | Scope | Type | Example | Description |");
                Console.WriteLine("| ---- | ----- | ---- | ------- | ----------- |");
                foreach (var option in Options)
                {
                    Console.WriteLine($"| {option.NameOpt} | {option.ScopeOpt} | {option.TypeOpt} | {option.ExampleOpt} | {option.DescriptionOpt} |");
                }
            }
            
            Console.WriteLine();
        }
    }
}
