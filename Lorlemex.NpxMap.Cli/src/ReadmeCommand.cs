/*
 * Writes the CLI README as markdown by reflecting over a fixed list of command classes and the
 * static column fields of ParquetFormat. If the verb option is set, only that verb's section is
 * printed. Otherwise it writes fixed paragraphs, a bulleted verb index, every verb section, and an
 * appendix documenting the Parquet columns. Verb sections are built from each command's
 * CommandAttribute, readme description and example attributes, and the CommandOption attributes on
 * its public properties.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using CliFx;
using CliFx.Attributes;
using CliFx.Exceptions;
using CliFx.Infrastructure;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Exports;

namespace Lorlemex.NpxMap.Cli;

[Command("readme", Description = "Prints out the README for NPX™ Map CLI in markdown format.")]
public class ReadmeCommand : ICommand
{
    /// <summary>
    /// Used only to log an unknown verb before the command fails.
    /// </summary>
    private ILogger<ReadmeCommand> _log;
    public ReadmeCommand(ILogger<ReadmeCommand> logger)
    {
        _log = logger;
    }

    [CommandOption("verb", 'v', IsRequired = false, Description = "The specific verb to display README text for, leave out to generate the entire README.")]
    public string Verb { get; init; }

    public void PrintReadme(IConsole console)
    {
        // This array's order sets the order of the index and the sections. A command left out here
        // cannot be found through the verb option.
        Type[] types = new Type[]
        {
            typeof(InfoCommand),
            typeof(FastqCommand),
            typeof(UltimaCommand),
            typeof(UltimaStandardCommand),
            typeof(UltimaMergeCommand),
            typeof(RunsCommand),
            typeof(ProjectCommand),
            typeof(ProjectCreateCommand),
            typeof(ProjectExportCommand),
            typeof(SchemaCommand),
            typeof(ReadmeCommand)
        };
        List<VerbSection> verbs = types.Select(t => Parse(t)).ToList();

        if (Verb != null)
        {
            // The match uses string equality, so it is exact and case-sensitive: "Info" does not
            // match a verb named "info".
            VerbSection section = verbs.Find(x => x.Name == Verb);
            if (section == null)
            {
                _log.LogError("Unknown verb: {Verb}", Verb);
                // Ends the command with exit code 1 and, because showHelp is false, without
                // printing the help text.
                throw new CommandException("Unknown verb: " + Verb, 1, false, null);
            }
            section.Print(console);
            return;
        }

        console.Output.WriteLine(Readme.IntroParagraph);
        console.Output.WriteLine(Readme.TerminologyAndDocumentationParagraph);
        console.Output.WriteLine(Readme.RequirementsParagraph);
        console.Output.WriteLine(Readme.InstallationParagraph);
        console.Output.WriteLine(Readme.ApptainerParagraph);
        console.Output.WriteLine(Readme.ContainerParagraph);
        console.Output.WriteLine(Readme.MigrationParagraph);
        console.Output.WriteLine(Readme.PanelDataArchiveParagraph);
        console.Output.WriteLine(Readme.LoggingParagraph);
        console.Output.WriteLine(Readme.ProjectParagraph);
        console.Output.WriteLine(Readme.VerbsParagraph);

        foreach (VerbSection v in verbs)
        {
            console.Output.WriteLine("* " + v.Name);
        }
        console.Output.WriteLine();

        foreach (VerbSection v in verbs)
        {
            v.Print(console);
        }

        console.Output.WriteLine("# Appendix");
        console.Output.WriteLine();
        console.Output.WriteLine(Readme.ParquetParagraph);
        // Passing true leaves out columns whose profile is CliDataExportFileInternal.
        ParquetSection parquetSection = ParseParquetDefinitions(true);
        parquetSection.Print();
        console.Output.WriteLine(Readme.IntegerRepresentationQCStatusParagraph);
        console.Output.WriteLine(Readme.IntegerRepresentationSystematicEffectsParagraph);

        return;
    }

    private static VerbSection Parse(Type verb)
    {
        VerbSection section = new VerbSection();
        // Passing false ignores attributes inherited from base types. A later readme description
        // replaces an earlier one, and examples are appended in the order reflection returns them.
        object[] attributes = verb.GetCustomAttributes(false);
        foreach (var attribute in attributes)
        {
            if (attribute is CommandAttribute command)
            {
                section.Name = command.Name;
                section.Header = command.Description;
            }
            else if (attribute is ReadmeDescriptionAttribute description)
            {
                section.Description = description.ReadmeDescription;
            }
            else if (attribute is ReadmeExampleAttribute example)
            {
                section.Examples.Add(example.ReadmeExample);
            }
        }

        // GetProperties returns public properties only, so an option on a non-public property is
        // not listed. Every CommandOptionAttribute found on a property is added.
        PropertyInfo[] runs = verb.GetProperties();
        foreach (PropertyInfo run in runs)
        {
            object[] attrs = run.GetCustomAttributes(false);
            foreach (object attr in attrs)
            {
                if (attr is CommandOptionAttribute a)
                {
                    section.Options.Add(a);
                }
            }
        }

        return section;
    }

    /// <summary>
    /// Maps CLR types to C# keyword names for the Type column. A column whose generic argument is
    /// missing here, such as Guid, makes the lookup below throw KeyNotFoundException.
    /// </summary>
    private static readonly Dictionary<Type, string> Aliases = new()
    {
        { typeof(byte), "byte" },
        { typeof(sbyte), "sbyte" },
        { typeof(short), "short" },
        { typeof(ushort), "ushort" },
        { typeof(int), "int" },
        { typeof(uint), "uint" },
        { typeof(long), "long" },
        { typeof(ulong), "ulong" },
        { typeof(float), "float" },
        { typeof(double), "double" },
        { typeof(decimal), "decimal" },
        { typeof(object), "object" },
        { typeof(bool), "bool" },
        { typeof(char), "char" },
        { typeof(string), "string" },
        { typeof(void), "void" },
        { typeof(DateTime), "DateTime" }
    };

    private static ParquetSection ParseParquetDefinitions(bool restricted)
    {
        ParquetSection section = new ParquetSection();
        section.Restricted = restricted;

        // Only public fields are returned, and they must be static because GetValue is called with
        // a null instance.
        FieldInfo[] fields = typeof(ParquetFormat).GetFields();

        foreach (FieldInfo prop in fields)
        {
            object[] attrs = prop.GetCustomAttributes(false);
            foreach (object attr in attrs)
            {
                if (attr is ParquetDescriptionAttribute a)
                {
                    // With restricted false every described column is kept. With true, a column
                    // whose profile is CliDataExportFileInternal is skipped.
                    if ((restricted == false || a.Profile != ExportProfile.CliDataExportFileInternal))
                    {
                        // The as cast yields null for fields that are not ParquetColumn values, so
                        // those fields are skipped.
                        ParquetColumn val = typeof(ParquetFormat).GetField(prop.Name)?.GetValue(null) as ParquetColumn;
                        if (val != null)
                        {
                            // The type name comes from the first generic argument of the column's
                            // runtime type. For example, a column type whose first generic
                            // argument is long is shown as "long".
                            ParquetOption option = new ParquetOption
                            {
                                Name = val.Column.Name,
                                Type = Aliases[val.Column.GetType().GetGenericArguments()[0]],
                                AttributeData = a
                            };
                            section.Options.Add(option);
                        }
                    }
                }
            }
        }
        return section;
    }

    public ValueTask ExecuteAsync(IConsole console)
    {
        PrintReadme(console);
        // Returns an already-completed ValueTask because all printing happens synchronously above.
        return default;
    }
}
