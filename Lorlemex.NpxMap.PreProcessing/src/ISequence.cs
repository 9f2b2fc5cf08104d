namespace Lorlemex.NpxMap.PreProcessing;

/// <summary>
/// A read key in the counts map; the sequence structs compare by Value alone, so keys of different
/// layouts holding the same letters are one key.
/// </summary>
public interface ISequence : IEquatable<ISequence>
{
    string Value { get; }
}
