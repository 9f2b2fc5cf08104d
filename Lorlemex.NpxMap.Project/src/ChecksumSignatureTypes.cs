/*
 * Defines the other signature types: EmptySignature passes every check and reports itself empty,
 * the exception names both values, and ChecksumSignatureResult is a mutable stored and actual
 * pair.
 */
namespace Lorlemex.NpxMap.Project;

public struct EmptySignature : IChecksumSignature
{
    public bool IsValid() => true;

    public void EnsureValid() { }

    public bool IsEmpty() => true;
}

public class ProjectSignatureException(string storedChecksum, string actualChecksum) : ProjectException($"Signature validation failed for project: {storedChecksum} [stored] != {actualChecksum} [actual]");

public class ChecksumSignatureResult
{
    public string Stored { get; set; }
    public string Actual { get; set; }

    public ChecksumSignatureResult(string stored, string actual)
    {
        Stored = stored;
        Actual = actual;
    }

    public bool IsValid() => Stored == Actual;
}
