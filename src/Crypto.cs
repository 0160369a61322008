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
        byte[] iv = aes.IV;
        byte[] data = aes.EncryptCbc(Encoding.UTF8.GetBytes(plainText), iv);
        byte[] result = new byte[iv.Length + data.Length];
        iv.CopyTo(result, 0);
        data.CopyTo(result, iv.Length);
        return Convert.ToBase64String(result);
    }

    public static string DecryptStringAES(string cipherText, string sharedSecret)
    {
        using Aes aes = CreateAes(sharedSecret);
        byte[] bytes = Convert.FromBase64String(cipherText);
        int ivLength = aes.BlockSize / 8;
        byte[] plain = aes.DecryptCbc(bytes.AsSpan(ivLength), bytes.AsSpan(0, ivLength));
        return Encoding.UTF8.GetString(plain);
    }

    private static Aes CreateAes(string sharedSecret)
    {
        Aes aes = Aes.Create();
        aes.Key = Rfc2898DeriveBytes.Pbkdf2(sharedSecret, salt, 1000, HashAlgorithmName.SHA256, 32);
        return aes;
    }
}
