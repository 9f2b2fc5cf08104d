/*
 * Pairs a plate layout file path with its plate ID; the path changes only through
 * ResolveRelativePath, which rewrites it against a given root.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Cli;

public class PlateLayoutDefinition
{
    public PlateLayoutDefinition(string path, PlateId plateId)
    {
        Path = path;
        PlateId = plateId;
    }

    public string Path {
        get;
        private set;
    }
    public PlateId PlateId { get; }

    public void ResolveRelativePath(string root)
    {
        Path = Path.ResolveRelativePath(root);
    }
}
