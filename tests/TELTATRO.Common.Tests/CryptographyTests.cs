/*
 * Exercises AesOperation: text encrypted with a 32-character key decrypts back to the original
 * when given the vector handed out through the out parameter, shorter keys are refused, and a
 * vector fixed through SetVectorForEncryption makes repeated encryptions give identical output.
 */
using TELTATRO.Common.Cryptography;
using Xunit;

namespace TELTATRO.Common.Tests;

#pragma warning disable CS0618 // AesOperation is obsolete but still shipped
public class CryptographyTests
{
    private const string Key = "0123456789abcdef0123456789abcdef";

    [Fact]
    public void EncryptString_RoundTripsThroughDecryptString()
    {
        var cipherText = AesOperation.EncryptString("Pay 12.50 to Ann", Key, out var vector);

        Assert.NotEqual("Pay 12.50 to Ann", cipherText);
        Assert.Equal("Pay 12.50 to Ann", AesOperation.DecryptString(cipherText, Key, vector));
    }

    [Fact]
    public void EncryptString_RejectsAKeyThatIsNot32CharactersLong()
    {
        // "short key" has 9 characters, so it fails the 32-character rule with ArgumentException.
        Assert.Throws<ArgumentException>(() => AesOperation.EncryptString("text", "short key", out _));
    }

    [Fact]
    public void EncryptString_WithASetVectorGivesRepeatableOutput()
    {
        try
        {
            AesOperation.SetVectorForEncryption("fedcba9876543210");

            var first = AesOperation.EncryptString("same text", Key, out var firstVector);
            var second = AesOperation.EncryptString("same text", Key, out var secondVector);

            Assert.Equal(first, second);
            Assert.Equal(firstVector, secondVector);
        }
        finally
        {
            // The fixed vector is held by the static class, so the finally clears it even when an
            // assertion fails, keeping it out of other tests that encrypt.
            AesOperation.SetVectorForEncryption(null!);
        }
    }
}
