/*
 * Builds a sample export configuration with one example entry for each operation type and prints
 * it as JSON, giving users a starting file for data transformations. ExecuteAsync calls
 * CreateJsonTemplate and writes the returned string to the console's output stream.
 * CreateJsonTemplate builds an ExportConfigurationDto in memory and serializes it with the
 * project's shared serializer options. The command reads no options or input, so every run prints
 * the same text.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using CliFx;
using CliFx.Attributes;
using CliFx.Exceptions;
using CliFx.Infrastructure;
using Microsoft.Extensions.Logging;
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.Common.Logging;
using Lorlemex.NpxMap.Exports;
using Lorlemex.NpxMap.PreProcessing;

namespace Lorlemex.NpxMap.Cli;

/// <summary>
/// CliFx routes the two words "transform template" to this class; it declares no option or
/// parameter properties, so it accepts no arguments.
/// </summary>
[Command("transform template", Description = "Generates a template input json file to be used in data transformations")]
public class TransformTemplateCommand : ICommand
{
    
    public async ValueTask ExecuteAsync(IConsole console)
    {
        // The template is written to the console as it is, with no trailing newline added.
        var template = CreateJsonTemplate();
        // The write is awaited so that all of the template has been written before the command
        // returns and CliFx sets the exit code.
        await console.Output.WriteAsync(template);
    }

    /// <summary>
    /// This method is public and does not touch the console, so the JSON can be built and inspected
    /// without running the command.
    /// </summary>
    public string CreateJsonTemplate()
    {
        // Each operation's Data is a free-form JsonNode, so the shape shown for each operation
        // type is only an example of the fields that type reads.
        return JsonSerializer.Serialize(new ExportConfigurationDto
            {
                Version = 1, 
                Operations = new List<OperationDto>
                {
                    new()
                    {
                        // Column names such as LorlemexID, SampleType, NPX and Count are example
                        // values for the user to replace. Filters takes an array, so one operation
                        // can hold several filters. StaticColumn pairs each clause with the value
                        // it writes. Unpivot turns the listed Count and NPX columns into key and
                        // value rows. ExportedColumns starts empty, and ForceQuoteColumns lists
                        // the columns to quote in the ';'-delimited output.
                        Type = OperationType.DropColumn, Data = new JsonObject() { ["column"] = "LorlemexID" },
                    },
                    new()
                    {
                        Type = OperationType.Filters, Data = new JsonArray(new JsonObject
                            {
                                ["column"] = "SampleType", ["filterType"] = "Include", ["values"] = new JsonArray("SAMPLE"),
                            }
                        )
                    },
                    new()
                    {
                        Type = OperationType.Mapping, Data = new JsonObject
                        {
                            ["file"] = "mappings.csv",
                            ["defaultValue"] = "NA"
                        }
                    },
                    new()
                    {
                        Type = OperationType.RenameColumn, Data = new JsonObject
                        {
                            ["from"] = "DataAnalysisRefID", ["to"] = "DarID"
                        }
                    },
                    new()
                    {
                        Type = OperationType.Rounding, Data = new JsonObject
                        {
                            ["column"] = "NPX", ["decimals"] = 4, ["type"] = "BankersRounding",
                        }
                    },
                    new()
                    {
                        Type = OperationType.StaticColumn, Data = new JsonObject
                        {
                            ["name"] = "NewColumn",
                            ["default"] = "DefaultValue",
                            ["conditions"] = new JsonArray(
                                new JsonObject {["clause"] = "NPX < 0.0", ["value"] = "NPX less than zero"},
                                new JsonObject {["clause"] = "NPX > Count", ["value"] = "NPX greater than Count"}
                            )
                        }
                    },
                    new()
                    {
                        Type = OperationType.Sort,
                        Data = new JsonObject
                        {
                            ["columns"] = new JsonArray("SampleID", "Assay")
                        }
                    },
                    new()
                    {
                        Type = OperationType.Unpivot,
                        Data = new JsonObject
                        {
                            ["keyColumn"] = "ValueType",
                            ["valueColumn"] = "Value",
                            ["columns"] = new JsonArray("Count", "NPX")
                        }
                    }
                },
                ExportedColumns = new(),
                FileType = TransformFileType.Delimited,
                Delimiter = ";",
                NullString = "NA",
                ForceQuoteColumns = new List<string> {"Assay", "UniProt"}
            },
            Serializer.DefaultOptions(true));
    }

}
