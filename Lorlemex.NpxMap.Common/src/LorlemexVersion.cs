/*
 * Holds two fixed integer specification numbers as static read-only fields.
 */
namespace Lorlemex.NpxMap.Common;

public static class LorlemexVersion
{
    public static readonly int NormalizationAndQcSpecification = 7;

    public static readonly int OutputFileFormatSpecification = 6;
}
