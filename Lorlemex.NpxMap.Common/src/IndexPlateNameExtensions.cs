/*
 * Converts IndexPlateName to and from short text, end sample numbers and plate numbers, and builds
 * sample index strings. Start indices advance by 96 per plate. SampleIndex combines
 * StartSampleIndex with SampleIndexVersion, and every mapping throws on a value it does not list.
 */
namespace Lorlemex.NpxMap.Common
{
    public static class IndexPlateNameExtensions
    {
        public static IndexPlateName ParseIndexPlateName(this string value) =>
            value switch
            {
                "1" => IndexPlateName.IndexPlate1,
                "2" => IndexPlateName.IndexPlate2,
                "3" => IndexPlateName.IndexPlate3,
                "4" => IndexPlateName.IndexPlate4,
                "A" => IndexPlateName.IndexPlateA,
                "B" => IndexPlateName.IndexPlateB,
                _ => throw new ExploreValidationException($"Cannot parse string {value} to IndexPlate"),
            };

        /// <summary>
        /// Only the numbered plates can be reached this way. Plate k ends at sample 96·k, matching
        /// StartSampleIndex 96·(k−1)+1, so 192 is plate 2, covering samples 97 to 192.
        /// </summary>
        public static IndexPlateName ParseEndSampleNumber(this int value) =>
            value switch
            {
                96 => IndexPlateName.IndexPlate1,
                192 => IndexPlateName.IndexPlate2,
                288 => IndexPlateName.IndexPlate3,
                384 => IndexPlateName.IndexPlate4,
                _ => throw new ExploreValidationException($"Cannot parse end sample number {value} to IndexPlate"),
            };

        /// <summary>
        /// This is the inverse of ParseIndexPlateName for all six plates.
        /// </summary>
        public static string ToShortName(this IndexPlateName value) =>
            value switch
            {
                IndexPlateName.IndexPlate1 => "1",
                IndexPlateName.IndexPlate2 => "2",
                IndexPlateName.IndexPlate3 => "3",
                IndexPlateName.IndexPlate4 => "4",
                IndexPlateName.IndexPlateA => "A",
                IndexPlateName.IndexPlateB => "B",
                _ => throw new ArgumentException($"Cannot convert IndexPlate {value} to short name"),
            };

        /// <summary>
        /// Lettered plates reuse 1 and 2, so the number alone does not distinguish plate A from
        /// plate 1.
        /// </summary>
        public static int ToNumber(this IndexPlateName value) =>
            value switch
            {
                IndexPlateName.IndexPlate1 => 1,
                IndexPlateName.IndexPlate2 => 2,
                IndexPlateName.IndexPlate3 => 3,
                IndexPlateName.IndexPlate4 => 4,
                IndexPlateName.IndexPlateA => 1,
                IndexPlateName.IndexPlateB => 2,
                _ => throw new ArgumentException($"Cannot convert IndexPlate {value} to number"),
            };

        /// <summary>
        /// Numbered plates are version 1 and lettered plates are version 2. The version becomes the
        /// digit after "i" in SampleIndex.
        /// </summary>
        public static int SampleIndexVersion(this IndexPlateName value) =>
            value switch
            {
                IndexPlateName.IndexPlate1 => 1,
                IndexPlateName.IndexPlate2 => 1,
                IndexPlateName.IndexPlate3 => 1,
                IndexPlateName.IndexPlate4 => 1,
                IndexPlateName.IndexPlateA => 2,
                IndexPlateName.IndexPlateB => 2,
                _ => throw new ArgumentException($"Cannot convert IndexPlate {value} to sample index version"),
            };

        public static string SampleIndex(this IndexPlateName value, WellIndex wellIndex)
        {
            var startSampleIndex = value.StartSampleIndex();
            // wellIndex is treated as 1-based: start + well − 1. Plate 2, well 5 gives 97 + 4 =
            // 101, formatted as "i1101". Plate A, well 1 gives "i2001". D3 pads to at least three
            // digits.
            var sampleIndex = startSampleIndex + wellIndex.Value - 1;
            return $"i{value.SampleIndexVersion()}{sampleIndex:D3}";
        }

        /// <summary>
        /// Plate B starts at 97, like plate 2, so only the version separates their sample index
        /// strings.
        /// </summary>
        public static int StartSampleIndex(this IndexPlateName value) =>
                value switch
                {
                    IndexPlateName.IndexPlate1 => 1,
                    IndexPlateName.IndexPlate2 => 97,
                    IndexPlateName.IndexPlate3 => 193,
                    IndexPlateName.IndexPlate4 => 289,
                    IndexPlateName.IndexPlateA => 1,
                    IndexPlateName.IndexPlateB => 97,
                    _ => throw new ArgumentException($"Cannot convert IndexPlate {value} to sample index version"),
                };
    }
}
