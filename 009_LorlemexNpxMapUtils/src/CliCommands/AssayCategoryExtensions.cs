using Lorlemex.NpxMap.Common;


namespace Lorlemex.NpxMap.Utils.CliCommands;

public static class AssayCategoryExtensions
{
    /// <summary>
    /// Only the Validated, Gold and Platinum categories go into a batch. Any category not listed
    /// here is left out.
    /// </summary>
    internal static bool IncludeInBatch(this AssayCategory category)
    {
        return category switch
        {
            AssayCategory.Validated => true,
            AssayCategory.Gold => true,
            AssayCategory.Platinum => true,
            AssayCategory.BiomarkerDiscovery => false,
            AssayCategory.RUO => false,
            _ => false
        };
    }
}
