/*
 * Converts SampleType to and from a JSON string. Reading accepts a string or property name and
 * parses it with TryParseSampleType, and writing uses ToScreamingSnakeCase. For values to read
 * back, the parser must accept that form.
 */
using System.Text.Json.Serialization;
using System;
using System.Text.Json;

namespace Lorlemex.NpxMap.Common
{
    public class SampleTypeJsonConverter
        : JsonConverter<SampleType>
    {
        public override SampleType Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if(reader.TokenType == JsonTokenType.String || reader.TokenType == JsonTokenType.PropertyName)
            {
                if(reader.GetString() is null)
                {
                    throw new NullReferenceException($"Got null from reader.GetString when reading type {typeof(SampleType)}");
                }
                string? rawRow = reader.GetString();
                // Any text that TryParseSampleType does not accept ends in NullReferenceException.
                // Other token types throw ExploreValidationException instead.
                return SampleTypeExtensions.TryParseSampleType(rawRow!, out SampleType value) ? value : throw new NullReferenceException("Sample type row can not be null");
            }
            throw new ExploreValidationException($"Cannot convert value of type {reader.TokenType} to {nameof(SampleType)}");
        }

        public override void Write(Utf8JsonWriter writer, SampleType value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(value.ToScreamingSnakeCase());
        }
    }
}
