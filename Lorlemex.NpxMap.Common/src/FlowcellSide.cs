namespace Lorlemex.NpxMap.Common;

/// <summary>
/// Side of a flowcell, a single uppercase letter A-Z
/// </summary>
public readonly struct FlowcellSide : IStringType, IEquatable<FlowcellSide>
{
    /// <summary>
    /// The side letter
    /// </summary>
    public string Value { get; }

    /// <summary>
    /// Wraps and validates a string
    /// </summary>
    /// <exception cref="ExploreValidationException">When the string is invalid</exception>
    public FlowcellSide(string value)
    {
        // Exactly one character in the ASCII range A-Z is accepted; lowercase letters and accented
        // capitals are rejected.
        if (value.Length != 1 || value[0] is < 'A' or > 'Z')
        {
            throw new ExploreValidationException("Illegal flowcell side value " + value);
        }

        Value = value;
    }

    /// <inheritdoc/>
    public bool Equals(FlowcellSide other)
    {
        // Comparison is case sensitive, which is consistent with validation allowing only
        // uppercase.
        return Value == other.Value;
    }

    /// <inheritdoc/>
    public override bool Equals(object? obj)
    {
        if (obj is FlowcellSide s)
        {
            return Value == s.Value;
        }

        return false;
    }

    /// <summary>
    /// Equality test
    /// </summary>
    /// <param name="f1"></param>
    /// <param name="f2"></param>
    /// <returns></returns>
    public static bool operator ==(FlowcellSide f1, FlowcellSide f2)
    {
        return f1.Value == f2.Value;
    }

    /// <summary>
    /// Inequality test
    /// </summary>
    /// <param name="f1"></param>
    /// <param name="f2"></param>
    /// <returns></returns>
    public static bool operator !=(FlowcellSide f1, FlowcellSide f2)
    {
        return f1.Value != f2.Value;
    }

    /// <inheritdoc/>
    public override int GetHashCode()
    {
        return Value.GetHashCode();
    }

    /// <inheritdoc/>
    public override string ToString()
    {
        return Value.ToString();
    }
}
