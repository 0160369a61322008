/*
 * Encrypts and decrypts strings with AES under a 256-bit key derived from a shared secret by
 * PBKDF2 (SHA-256, 1000 iterations, a fixed salt). Both sides must use the same secret. The random
 * IV is stored in front of the cipher text, so the same plain text encrypts differently each time.
 */
using System;
using System.Security.Cryptography;
using System.Text;

/// <summary>
/// AES with a key derived from a secret; the cipher text is Base64 of the IV followed by the data.
/// </summary>
public static class Crypto
{
    private static readonly byte[] salt = Encoding.ASCII.GetBytes("MusicRacerSalt");

    public static string EncryptStringAES(string plainText, string sharedSecret)
    {
        using Aes aes = CreateAes(sharedSecret);
        // Aes.Create has already generated a random IV, and it is read here so the output carries
        // the same IV the encryptor uses.
        byte[] iv = aes.IV;
        byte[] plain = Encoding.UTF8.GetBytes(plainText);
        using ICryptoTransform encryptor = aes.CreateEncryptor();
        byte[] data = encryptor.TransformFinalBlock(plain, 0, plain.Length);
        byte[] result = new byte[iv.Length + data.Length];
        iv.CopyTo(result, 0);
        data.CopyTo(result, iv.Length);
        return Convert.ToBase64String(result);
    }

    public static string DecryptStringAES(string cipherText, string sharedSecret)
    {
        using Aes aes = CreateAes(sharedSecret);
        byte[] bytes = Convert.FromBase64String(cipherText);
        // The block size is 128 bits, so the first 16 bytes are the IV and the rest is data. A
        // wrong secret normally fails on the padding with a CryptographicException.
        int ivLength = aes.BlockSize / 8;
        using ICryptoTransform decryptor = aes.CreateDecryptor(aes.Key, bytes.AsSpan(0, ivLength).ToArray());
        byte[] plain = decryptor.TransformFinalBlock(bytes, ivLength, bytes.Length - ivLength);
        return Encoding.UTF8.GetString(plain);
    }

    private static Aes CreateAes(string sharedSecret)
    {
        Aes aes = Aes.Create();
        using var keys = new Rfc2898DeriveBytes(sharedSecret, salt, 1000, HashAlgorithmName.SHA256);
        aes.Key = keys.GetBytes(32);
        return aes;
    }
}
