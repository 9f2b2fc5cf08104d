/*
 * Reads and writes any struct that implements IIntegerType as a plain JSON integer. The
 * constructor finds T's public constructor taking one int and compiles it into a delegate once, so
 * each Read builds the value without reflection. Write emits the wrapped Value.
 */
using System;
using System.Collections.Immutable;
using System.Linq.Expressions;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;


namespace Lorlemex.NpxMap.Common
{
    public class IIntegerTypeConverter<T>
        : JsonConverter<T>
        where T : struct, IIntegerType
    {
        private readonly Func<int, T> _tConstructor;

        public IIntegerTypeConverter()
            :base()
        {
            ConstructorInfo? c = typeof(T).GetConstructor(new Type[] { typeof(int) });
            ParameterExpression[] parameters = new[] { Expression.Parameter(typeof(int), "value") };
            // A T without such a constructor fails when the converter is created, not when the
            // first value is read.
            if(c is null)
            {
                throw new ArgumentException($"Could not find a constructor taking an int for type {typeof(T)}");
            }
            _tConstructor = Expression.Lambda<Func<int, T>>(Expression.New(c, parameters), parameters).Compile();
        }

        public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // This throws for a token that is not a number, such as null, and for a number that is
            // not an int, such as 2.5.
            int value = reader.GetInt32();
            return _tConstructor(value);
        }

        public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
        {
            writer.WriteNumberValue(value.Value);
        }
    }
}
