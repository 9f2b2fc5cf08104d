/*
 * Pairs a checksum read from storage with one computed now; the pair is valid only when both
 * strings match exactly, and EnsureValid reports a mismatch as a ProjectSignatureException
 * carrying both values.
 */
using Lorlemex.NpxMap.Common;
using Lorlemex.NpxMap.QC;

namespace Lorlemex.NpxMap.Project;

public struct ChecksumSignature : IChecksumSignature, IEquatable<ChecksumSignature>
{
    public string Stored { get; private set; }
    public string Actual { get; private set; }

    public ChecksumSignature(string stored, string actual)
    {
        Stored = stored;
        Actual = actual;
    }

    /// <summary>
    /// String == compares ordinally and case-sensitively, so checksums differing only in letter
    /// case fail.
    /// </summary>
    public bool IsValid() => Stored == Actual;

    public void EnsureValid()
    {
        if (Stored != Actual)
        {
            throw new ProjectSignatureException(Stored, Actual);
        }
    }

    /// <summary>
    /// Always false, which tells this type apart from EmptySignature.
    /// </summary>
    public bool IsEmpty() => false;

    public bool Equals(ChecksumSignature other) =>
        Stored.Equals(other.Stored) && Actual.Equals(other.Actual);

    public override bool Equals(object? obj) =>
        obj is ChecksumSignature other && Equals(other);

    public static bool operator ==(ChecksumSignature o1, ChecksumSignature o2) =>
        o1.Equals(o2);

    public static bool operator !=(ChecksumSignature o1, ChecksumSignature o2) =>
        !o1.Equals(o2);

    public override int GetHashCode() =>
        HashCode.Combine(Stored.GetHashCode(), Actual.GetHashCode());
}
