/*
 * Pairs a sequence string with its integer count, as an immutable value.
 */
namespace Lorlemex.NpxMap.Cli;

public readonly struct SequenceCount
{
    public string Sequence { get; init; }
    public int Count { get; init; }
}
