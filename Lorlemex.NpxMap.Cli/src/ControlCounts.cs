/*
 * Holds three control counts, and can build one whose counts all equal the largest of the three
 * given values.
 */
namespace Lorlemex.NpxMap.Cli;

public record struct ControlCounts(int IncubationControlCounts, int ExtensionControlCounts, int AmplificationControlCounts)
{
    public static ControlCounts CreateWithEqualCounts(int incubationControlCounts,
        int extensionControlCounts, int amplificationControlCounts)
    {
        int maxControlCounts = Math.Max(incubationControlCounts,extensionControlCounts);
        maxControlCounts = Math.Max(maxControlCounts,amplificationControlCounts);

        // For example, inputs 2, 5 and 3 give 5, 5, 5.
        return new ControlCounts(maxControlCounts,maxControlCounts,maxControlCounts);
    }
}
