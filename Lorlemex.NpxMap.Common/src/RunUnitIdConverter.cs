/*
 * Stores RunUnitId in JSON as a string. Write formats the wrapped Value with "D", and Read passes
 * the string to the RunUnitId constructor. A JSON null raises NullReferenceException.
 */
using System.Text.Json.Serialization;
using System;
using System.Text.Json;

namespace Lorlemex.NpxMap.Common
{
    public class RunUnitIdConverter
        : JsonConverter<RunUnitId>
    {
        public override RunUnitId Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            return new RunUnitId(reader.GetString()
                                        ?? throw new NullReferenceException($"Got null from reader.GetString when reading type {typeof(RunUnitId)}"));
        }

        public override void Write(Utf8JsonWriter writer, RunUnitId value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(value.Value.ToString("D"));
        }
    }
}
