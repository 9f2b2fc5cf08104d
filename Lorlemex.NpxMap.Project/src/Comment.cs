/*
 * Wraps a comment string and checks it in the constructor, throwing ExploreValidationException for
 * null or overlong input.
 */
using Lorlemex.NpxMap.Common;

namespace Lorlemex.NpxMap.Common;

public struct Comment : IStringType
{
    public const int MaxLength = 500;

    public string Value { get; private set; }

    public Comment(string comment)
    {
        if (comment == null)
        {
            throw new ExploreValidationException("Expected comment not null");
        }
        // The limit is inclusive: a comment of exactly 500 characters is kept, while one of 501
        // throws.
        if (comment.Length > MaxLength)
        {
            throw new ExploreValidationException($"Unexpectedly long comment string {comment}");
        }
        Value = comment;
    }

    public override string ToString() => Value;
}
