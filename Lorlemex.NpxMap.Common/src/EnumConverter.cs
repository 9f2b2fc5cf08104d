/*
 * Converts enum values to and from JSON. An enum marked with FlagsAttribute is written as its
 * integer value, and any other enum as its member name. A number is read only for flags enums, and
 * a string or property name is read for any enum, matched case-insensitively with spaces treated
 * as underscores. Every other token throws ExploreValidationException.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Lorlemex.NpxMap.Common
{
    public class EnumConverter<T>
        : JsonConverter<T>
        where T : Enum
    {
        /// <summary>
        ///     Returns true if the type of the generic <see cref="EnumConverter{T}"/> is decorated with the <see cref="FlagsAttribute"/>
        /// </summary>
        public bool IsFlagsEnum
        {
            get { return typeof(T).IsDefined(typeof(FlagsAttribute), false); }
        }

        /// <inheritdoc/>
        public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // Handle flags enums
            if(reader.TokenType is JsonTokenType.Number && IsFlagsEnum)
            {
                // The integer is not checked against the defined members, so any combination of
                // flag bits is accepted.
                return (T)Enum.ToObject(typeof(T), reader.GetInt32());
            }

            // Handle standard enums
            if(reader.TokenType is JsonTokenType.String or JsonTokenType.PropertyName)
            {
                if(reader.GetString() is null)
                {
                    throw new ArgumentNullException($"Got null from reader.GetString when reading type {typeof(T).Name}");
                }
                // For example, "value one" becomes "value_one" before parsing. Enum.TryParse also
                // accepts numeric text such as "3", even for a value that is not defined.
                string s = reader.GetString()?.Replace(' ', '_') ?? "Got null from reader.GetString";
                if(!Enum.TryParse(typeof(T), s, ignoreCase: true, out object? result))
                {
                    throw new ExploreValidationException($"Could not convert {s} to {typeof(T).Name}");
                }
                return (T)result;
            }

            throw new ExploreValidationException($"Cannot convert value of type {reader.TokenType} to an enum");
        }

        /// <inheritdoc/>
        public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
        {
            if(IsFlagsEnum)
            {
                // The unboxing cast through object succeeds only for enums whose underlying type
                // is int.
                writer.WriteNumberValue((int)(object)value);
                return;
            }
            // ToString gives the member name with its underscores, so text read as "a b" is
            // written back as "a_b".
            writer.WriteStringValue(value.ToString());
        }
    }
}
