/*
 * String constants used as key names for agreement information and for the number of samples.
 */
namespace Lorlemex.NpxMap.Project;

public static class Constants
{
    public const string AgreementInfoKey = "AgreementInfo";
    public const string NumberOfSamplesKey = "NumberOfSamples";
}
