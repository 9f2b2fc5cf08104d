namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Output file format of a transform.
/// </summary>
public enum TransformFileType
{
    Parquet,
    Delimited
}
