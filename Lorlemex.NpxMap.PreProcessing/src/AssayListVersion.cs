/*
 * Holds a non-negative assay list version number, with equality, hashing and string form all taken
 * from the integer.
 */
namespace Lorlemex.NpxMap.PreProcessing;

using System;
using Lorlemex.NpxMap.Common;

public readonly struct AssayListVersion : IEquatable<AssayListVersion>
{
    public int Value { get; init; }

    /// <summary>
    /// Negative versions raise ExploreValidationException, while zero and above are stored
    /// unchanged; ToString yields just the digits, so 3 gives "3".
    /// </summary>
    public AssayListVersion(int version)
    {
        if (version < 0)
        {
            throw new ExploreValidationException($"Creating AssayListVersion with a version of {version}");
        }

        this.Value = version;
    }

    public bool Equals(AssayListVersion other) => this.Value.Equals(other.Value);

    public override bool Equals(object? obj) =>
        obj is AssayListVersion other && this.Equals(other);

    public static bool operator ==(AssayListVersion o1, AssayListVersion o2) => o1.Value.Equals(o2.Value);

    public static bool operator !=(AssayListVersion o1, AssayListVersion o2) => !o1.Value.Equals(o2.Value);

    public override int GetHashCode() => this.Value.GetHashCode();

    public override string ToString() => this.Value.ToString();
}
