/*
 * Names the software that produced counts data, either as given, from the current software
 * information, or inferred from a version string. Inference reads the major number of a version
 * that starts with three dot-separated numbers: 1 or 2 map to bcl2counts, 3 or 4 to ngs2counts,
 * and any other major to the current software's name.
 */
using System.Text.RegularExpressions;

namespace Lorlemex.NpxMap.Common;

public partial class PreProcessingSoftware
{
    public string Name { get; init; }
    public string Version { get; init; }

    [GeneratedRegex(@"^(\d+)\.(\d+)\.(\d+).*$")]
    private static partial Regex Regex();

    public PreProcessingSoftware(string name, string version)
    {
        Name = name;
        Version = version;
    }

    public PreProcessingSoftware(string version)
    {
        Name = ParsePreProcessingSoftware(version);
        Version = version;
    }

    public PreProcessingSoftware()
    {
        Name = SoftwareInformation.Current.Name;
        Version = SoftwareInformation.Current.Version.ToString();
    }

    private static string ParsePreProcessingSoftware(string version)
    {
        var match = Regex().Match(version);
        if (match.Success)
        {
            return match.Groups[1].Value switch
            {
                "1" => "bcl2counts",
                "2" => "bcl2counts",
                "3" => "ngs2counts",
                "4" => "ngs2counts",
                _ => SoftwareInformation.Current.Name
            };
        }

        // A version not starting with digits.digits.digits, e.g. "v3.1", yields "unknown".
        return "unknown";
    }

    public override string ToString() => Name + " " + Version;
}
