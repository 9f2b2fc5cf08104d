/*
 * Declares three checks on a signature: a yes/no validity test, a variant that enforces validity,
 * and an emptiness test.
 */
namespace Lorlemex.NpxMap.Project;

public interface IChecksumSignature
{
    bool IsValid();

    void EnsureValid();

    bool IsEmpty();
}
