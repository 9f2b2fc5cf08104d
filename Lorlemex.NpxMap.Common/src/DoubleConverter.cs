/*
 * Writes NaN and infinities, which a JSON number cannot hold, as null. On reading, any token that
 * GetDouble rejects, such as that null, comes back as NaN.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Lorlemex.NpxMap.Common
{
    public class DoubleConverter
        : JsonConverter<double>
    {
        public override double Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            try { return reader.GetDouble(); }
            catch(InvalidOperationException) { return double.NaN; }
        }

        public override void Write(Utf8JsonWriter writer, double value, JsonSerializerOptions options)
        {
            if(double.IsNaN(value) || !double.IsFinite(value))
            {
                writer.WriteNullValue();
                return;
            }
            try { writer.WriteNumberValue(value); }
            catch(InvalidOperationException) { writer.WriteNullValue();}
        }
    }
}
