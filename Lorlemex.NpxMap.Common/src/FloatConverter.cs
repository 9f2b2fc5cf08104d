using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Lorlemex.NpxMap.Common
{
    /// <summary>
    ///     Converts <see cref="float"/> to a number rounded to the specified number of decimals.
    /// </summary>
    public class FloatConverter
        : JsonConverter<float>
    {
        /// <summary>
        /// Overwritten by the only constructor, so the value given there is always the one used.
        /// </summary>
        private readonly int _decimalPlaces = 8;

        /// <summary>
        ///     Initializes a new instance of <see cref="FloatConverter"/> with the specified number of decimal places.
        /// </summary>
        /// <param name="numDecimals">The number of decimal places to round to.</param>
        public FloatConverter(int numDecimals)
            :base()
        {
            _decimalPlaces = numDecimals;
        }

        // Deserialize to float. No override for double, since float has less precision.
        public override float Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // Null or non-number tokens read back as NaN.
            try { return reader.GetSingle(); }
            catch(InvalidOperationException) { return float.NaN; }
        }

        /// <summary>
        /// Rounding: 0.123456789f with 3 decimals is written as 0.123.
        /// </summary>
        public override void Write(Utf8JsonWriter writer, float value, JsonSerializerOptions options)
        {
            // Math.Round takes the float as a double. It throws when the decimal count is outside
            // 0 to 15. The writer throws for NaN or infinity. Both are ArgumentException, so null
            // is written.
            try { writer.WriteNumberValue(Math.Round(value, _decimalPlaces)); }
            catch(ArgumentException) { writer.WriteNullValue(); }
        }
    }
}
