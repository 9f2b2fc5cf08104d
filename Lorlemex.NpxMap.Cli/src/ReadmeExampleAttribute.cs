/*
 * Class-level attribute holding one example string. A class may carry several, and subclasses do
 * not inherit them.
 */
namespace Lorlemex.NpxMap.Cli;

[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
public class ReadmeExampleAttribute : Attribute
{
    public string ReadmeExample { get; set; }

    public ReadmeExampleAttribute(string example)
    {
        ReadmeExample = example;
    }
}
