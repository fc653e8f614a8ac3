/*
 * Encrypts and decrypts strings with AES, taking the key as UTF-8 text and returning both
 * ciphertext and vector as Base64. The vector that EncryptString returns must be handed back to
 * DecryptString along with the same key.
 */
using System.Security.Cryptography;
using System.Text;

namespace TELTATRO.Common.Cryptography;

[Obsolete("Kept only for TELTATRO.Messaging.Core.dll copies up to 2026.11.9.2. Do not use in new code.")]
public static class AesOperation
{
    // Should not be set outside of UnitTests
    private static string? _defaultVectorForEncryption;

    /// <summary>
    /// Sets a fixed vector that later EncryptString calls use instead of a random one; the field is
    /// static, so it applies to every EncryptString call in the process.
    /// </summary>
    internal static void SetVectorForEncryption(string vector)
    {
        _defaultVectorForEncryption = vector;
    }

    public static string EncryptString(string plainText, string key, out string vectorBase64)
    {
        // Counts characters, not bytes: 32 single-byte UTF-8 characters give a 32-byte AES-256
        // key.
        if (string.IsNullOrEmpty(key) || key.Length != 32)
        {
            throw new ArgumentException("key should be 32 characters long", nameof(key));
        }

        using var aes = Aes.Create();
        aes.Key = Encoding.UTF8.GetBytes(key);
        if (string.IsNullOrEmpty(_defaultVectorForEncryption))
        {
            aes.GenerateIV();
        }
        else
        {
            // The vector's UTF-8 bytes become the IV as given, so they must come to the 16 bytes
            // AES expects.
            aes.IV = Encoding.UTF8.GetBytes(_defaultVectorForEncryption);
        }

        vectorBase64 = Convert.ToBase64String(aes.IV);

        var encryptor = aes.CreateEncryptor(aes.Key, aes.IV);

        using var memoryStream = new MemoryStream();
        using var cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
        // Disposing the writer inside this block closes the CryptoStream, which writes the final
        // padded block before the MemoryStream is read; ToArray still works on the closed
        // MemoryStream.
        using (var writer = new StreamWriter(cryptoStream))
        {
            writer.Write(plainText);
        }

        return Convert.ToBase64String(memoryStream.ToArray());
    }

    /// <summary>
    /// Reverses EncryptString; it needs the same key text and the Base64 vector that call returned.
    /// </summary>
    public static string DecryptString(string cipherText, string key, string vectorBase64)
    {
        var cipherBytes = Convert.FromBase64String(cipherText);

        using var aes = Aes.Create();
        aes.Key = Encoding.UTF8.GetBytes(key);
        aes.IV = Convert.FromBase64String(vectorBase64);

        var decryptor = aes.CreateDecryptor(aes.Key, aes.IV);

        using var memoryStream = new MemoryStream(cipherBytes);
        using var cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Read);
        using var reader = new StreamReader(cryptoStream);
        return reader.ReadToEnd();
    }
}
