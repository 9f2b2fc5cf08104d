/*
 * Class-level attribute carrying one description string, empty by default. It can appear once per
 * class and is not inherited.
 */
namespace Lorlemex.NpxMap.Cli;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
public class ReadmeDescriptionAttribute : Attribute
{
    public string ReadmeDescription { get; set; }

    public ReadmeDescriptionAttribute(string description = "")
    {
        ReadmeDescription = description;
    }
}
