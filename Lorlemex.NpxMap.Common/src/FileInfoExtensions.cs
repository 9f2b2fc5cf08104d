/*
 * Hashes a file's whole content, read into memory at once, with SHA-256 and returns 64 lowercase
 * hex characters.
 */
using System.Security.Cryptography;

namespace Lorlemex.NpxMap.Common;

public static class FileInfoExtensions
{
    public static string ComputeSha256Hash(this FileInfo file)
    {
        using var sha256 = SHA256.Create();
        byte[] bytes = sha256.ComputeHash(File.ReadAllBytes(file.FullName));
        return String.Join("", bytes.Select(b => b.ToString("x2")));
    }
}
