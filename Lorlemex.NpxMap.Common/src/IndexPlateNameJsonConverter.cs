/*
 * Converts IndexPlateName to and from its JSON string form. Reading parses a string or property
 * name with ParseIndexPlateName, and writing emits ToShortName. For a value to survive a round
 * trip, the parser must accept every short name.
 */
using System.Text.Json.Serialization;
using System;
using System.Text.Json;

namespace Lorlemex.NpxMap.Common
{
    public class IndexPlateNameJsonConverter
        : JsonConverter<IndexPlateName>
    {
        public override IndexPlateName Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if(reader.TokenType == JsonTokenType.String || reader.TokenType == JsonTokenType.PropertyName)
            {
                if(reader.GetString() is null)
                {
                    throw new NullReferenceException($"Got null from reader.GetString when reading type {typeof(IndexPlateName)}");
                }
                return (reader.GetString() ?? throw new ExploreException("IndexPlateName type row can not be null")).ParseIndexPlateName();
            }
            // A number, a null or any other token is rejected with InvalidCastException.
            throw new InvalidCastException($"Cannot convert value of type {reader.TokenType} to {nameof(IndexPlateName)}");
        }

        public override void Write(Utf8JsonWriter writer, IndexPlateName value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(value.ToShortName());
        }
    }
}
