using Lorlemex.NpxMap.Common;


namespace Lorlemex.NpxMap.Utils.CliCommands;

public static class AssayCategoryExtensions
{
    /// <summary>
    /// Only the Included category goes into a batch. Any category not listed here is left out.
    /// </summary>
    internal static bool IncludeInBatch(this AssayCategory category)
    {
        return category switch
        {
            AssayCategory.Included => true,
            AssayCategory.Excluded => false,
            AssayCategory.NotInProduct => false,
            _ => false
        };
    }
}
