/*
 * Reads and writes any struct that implements IStringType as a JSON string. Values are built
 * through T's constructor that takes one string. That constructor is found once by reflection and
 * compiled into a delegate, so a missing one fails when the converter is created, and each read
 * calls the delegate directly.
 */
using System;
using System.Collections.Immutable;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Lorlemex.NpxMap.Common
{
    public class IStringTypeConverter<T>
        : JsonConverter<T>
        where T : struct, IStringType
    {
        private readonly Func<string,T> _tConstructor;

        public IStringTypeConverter()
            :base()
        {
            ConstructorInfo? c = typeof(T).GetConstructor(new Type[] { typeof(string) });
            ParameterExpression[] parameters = new[] { Expression.Parameter(typeof(string), "value") };
            if(c is null)
            {
                throw new ArgumentException($"Could not find a constructor taking a string for type {typeof(T)}");
            }
            _tConstructor = Expression.Lambda<Func<string,T>>(Expression.New(c, parameters), parameters).Compile();
        }

        public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // A JSON null is read as an empty string, so it yields a T built from "" instead of an
            // error. A number or other non-string token makes GetString throw
            // InvalidOperationException.
            string? readString = reader.TokenType switch
            {
                JsonTokenType.Null => "",
                _ => reader.GetString(),
            };
            if(readString is not null)
            {
                return _tConstructor(readString);
            }
            throw new ArgumentNullException($"Got null from reader.GetString when reading type {typeof(T)}");
        }

        public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
        {
            writer.WriteStringValue( value.Value);
        }
    }
}
