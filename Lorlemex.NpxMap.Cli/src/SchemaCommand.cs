/*
 * Implements the schema command: it maps the requested schema type to an input DTO type, generates
 * a JSON schema for it with camelCase property names, and writes the serialized schema to the
 * console output.
 */
using System.Text.Json;
using CliFx;
using CliFx.Attributes;
using CliFx.Infrastructure;
using Json.Schema;
using Json.Schema.Generation;
using Lorlemex.NpxMap.Cli.Dto;

namespace Lorlemex.NpxMap.Cli;

using static PropertyNameResolvers;
using static Json.Schema.Generation.JsonSchemaBuilderExtensions;

[Command("schema", Description = "Outputs the json schema for different command input types")]
[ReadmeDescription("Outputs the json schema for different command input types")]
[ReadmeExample("npx-map-cli schema fastq")]
public class SchemaCommand : ICommand
{
    [CommandParameter(0, IsRequired = true, Description = "The command type to output the json schema for")]
    
    public required SchemaType Schema { get; set; }
    
    public ValueTask ExecuteAsync(IConsole console)
    {
        // Each supported schema type selects the DTO describing that command's input; an undefined
        // value throws.
        var type = Schema switch
        {
            SchemaType.Fastq => typeof(FastqDto),
            SchemaType.Runs => typeof(RunsDto),
            SchemaType.Create => typeof(ProjectDto),
            _ => throw new InvalidOperationException($"Unknown {nameof(SchemaType)} {Schema}")
        };

        var config = new SchemaGeneratorConfiguration
        {
            PropertyNameResolver = CamelCase
        };
        var schema = new JsonSchemaBuilder().FromType(type, config).Build();
        // The serializer options depend on whether the process runs in an interactive session.
        var options = JsonConverters.CreateOptions(Environment.UserInteractive);
        console.Output.WriteLine(JsonSerializer.Serialize(schema, options));
        // All work is synchronous, so a default, already completed ValueTask is returned.
        return default;
    }
}
