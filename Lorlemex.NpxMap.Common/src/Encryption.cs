/*
 * Encrypts and decrypts byte arrays with AES-256 in CBC mode with PKCS7 padding, using one fixed
 * key held in the class. Encrypt draws a fresh random IV on every call and puts it in front of the
 * ciphertext, and Decrypt splits that prefix back off to use as the IV. Both build their Aes
 * instance through CreateAesAlg, which checks the key length and applies the mode and padding.
 */
using System.Text;
using System.Security.Cryptography;

namespace Lorlemex.NpxMap.Common;

public static class Encryption
{
    private const int BlockSize = 128;
    private const int KeySize = 256;

    private static readonly byte[] Key = Encoding.UTF8.GetBytes("REPLACE_WITH_32_BYTE_SECRET_KEY!");

    /// <summary>
    /// The output is the IV followed by the ciphertext. For example, 20 bytes of input are padded
    /// to 32, which gives 16 + 32 = 48 bytes.
    /// </summary>
    internal static byte[] Encrypt(byte[] content)
    {
        using Aes aesAlg = CreateAesAlg(null);
        ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);

        using MemoryStream memoryStream = new MemoryStream();
        memoryStream.Write(aesAlg.IV, 0, aesAlg.IV.Length);
        // The CryptoStream is disposed before ToArray so that the final padded block is written;
        // ToArray still works on the closed MemoryStream.
        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write))
        {
            cryptoStream.Write(content, 0, content.Length);
        }

        return memoryStream.ToArray();
    }

    internal static byte[] Decrypt(byte[] encrypted)
    {
        // This expects Encrypt's layout: the first 16 bytes (BlockSize 128 / 8) are the IV and the
        // rest is ciphertext, so input shorter than 16 bytes fails in Array.Copy.
        byte[] iv = new byte[BlockSize / 8];
        Array.Copy(encrypted, iv, iv.Length);

        using Aes aesAlg = CreateAesAlg(iv);
        var decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);

        using var memoryStream = new MemoryStream();
        using (CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Write))
        {
            cryptoStream.Write(encrypted, iv.Length, encrypted.Length - iv.Length);
        }

        return memoryStream.ToArray();
    }

    private static Aes CreateAesAlg(byte[]? iv)
    {
        Aes aesAlg = Aes.Create();

        // This throws unless Key is exactly 32 bytes (KeySize 256 / 8).
        if (Key.Length != KeySize / 8)
        {
            throw new Exception("Encryption key is not of the same size as the defined key size");
        }

        aesAlg.Key = Key;
        aesAlg.Mode = CipherMode.CBC;
        aesAlg.Padding = PaddingMode.PKCS7;

        if (iv != null)
        {
            aesAlg.IV = iv;
        }
        else
        {
            aesAlg.GenerateIV();
        }

        return aesAlg;
    }
}
