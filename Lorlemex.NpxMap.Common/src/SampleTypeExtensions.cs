/*
 * Parses sample type text into SampleType and formats it back as upper snake case or spaced words.
 * ParseSampleType throws ExploreValidationException in exactly the cases where TryParseSampleType
 * returns false.
 */
using System.Diagnostics.CodeAnalysis;

namespace Lorlemex.NpxMap.Common
{
    public static class SampleTypeExtensions
    {
        public static SampleType ParseSampleType(this string value)
        {
            if (TryParseSampleType(value, out SampleType sampleType))
            {
                return sampleType;
            }
            throw new ExploreValidationException($"Unable to parse {nameof(SampleType)} from {value}");
        }

        public static bool TryParseSampleType(this string value, [NotNullWhen(true)] out SampleType sampleType)
        {
            sampleType = default;
            // The exact, case-sensitive text "CONTROL" is an alias for SampleControl. It is
            // checked before the general parse.
            if (value == "CONTROL")
            {
                sampleType = SampleType.SampleControl;
                return true;
            }
            // Underscores are removed and case is ignored, so "PLATE_CONTROL" and "plate_control"
            // both give PlateControl. Enum.TryParse also accepts numeric strings.
            if (Enum.TryParse(value.Replace("_", string.Empty), ignoreCase: true, out SampleType sampleTypeValue))
            {
                sampleType = sampleTypeValue;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Each listed string parses back through TryParseSampleType. Unlisted values yield
        /// "UNKNOWN".
        /// </summary>
        public static string ToScreamingSnakeCase(this SampleType value) =>
            value switch
            {
                SampleType.NotUsed => "NOT_USED",
                SampleType.Empty => "EMPTY",
                SampleType.Sample => "SAMPLE",
                SampleType.PlateControl => "PLATE_CONTROL",
                SampleType.NegativeControl => "NEGATIVE_CONTROL",
                SampleType.SampleControl => "SAMPLE_CONTROL",
                _ => "UNKNOWN"
            };

        /// <summary>
        /// NotUsed and unlisted values give an empty string here, unlike in ToScreamingSnakeCase.
        /// </summary>
        public static string ToSpaceSeparatedString(this SampleType sampleType)
        {
            return sampleType switch
            {
                SampleType.NegativeControl => "Negative Control",
                SampleType.PlateControl => "Plate Control",
                SampleType.SampleControl => "Sample Control",
                SampleType.Sample => "Sample",
                SampleType.Empty => "Empty",
                _ => "",
            };
        }
    }
}
