// Stand-in for Windows DPAPI (System.Security.Cryptography.ProtectedData), which throws
// PlatformNotSupportedException on Linux. Data is sealed with AES-GCM under a key derived from this
// machine's /etc/machine-id (and the user name for CurrentUser) and the caller's entropy, so data
// from another machine, scope or entropy fails with CryptographicException, as DPAPI does.
using System.Text;

namespace System.Security.Cryptography;

public enum DataProtectionScope
{
    CurrentUser = 0,
    LocalMachine = 1
}

public static class ProtectedData
{
    private const int NonceSize = 12;
    private const int TagSize = 16;

    public static byte[] Protect(byte[] userData, byte[]? optionalEntropy, DataProtectionScope scope)
    {
        ArgumentNullException.ThrowIfNull(userData);
        var nonce = RandomNumberGenerator.GetBytes(NonceSize);
        var result = new byte[NonceSize + TagSize + userData.Length];
        using var aes = new AesGcm(DeriveKey(optionalEntropy, scope), TagSize);
        aes.Encrypt(nonce, userData, result.AsSpan(NonceSize + TagSize), result.AsSpan(NonceSize, TagSize));
        nonce.CopyTo(result, 0);
        return result;
    }

    public static byte[] Unprotect(byte[] encryptedData, byte[]? optionalEntropy, DataProtectionScope scope)
    {
        ArgumentNullException.ThrowIfNull(encryptedData);
        if (encryptedData.Length < NonceSize + TagSize)
            throw new CryptographicException("The data is invalid.");
        var plain = new byte[encryptedData.Length - NonceSize - TagSize];
        using var aes = new AesGcm(DeriveKey(optionalEntropy, scope), TagSize);
        aes.Decrypt(encryptedData.AsSpan(0, NonceSize), encryptedData.AsSpan(NonceSize + TagSize),
            encryptedData.AsSpan(NonceSize, TagSize), plain);
        return plain;
    }

    private static byte[] DeriveKey(byte[]? entropy, DataProtectionScope scope)
    {
        var machine = File.ReadAllText("/etc/machine-id").Trim();
        var owner = scope == DataProtectionScope.CurrentUser ? Environment.UserName : "";
        return HKDF.DeriveKey(HashAlgorithmName.SHA256, Encoding.UTF8.GetBytes(machine + "|" + owner),
            32, entropy ?? Array.Empty<byte>(), Encoding.UTF8.GetBytes("dpapi-stand-in"));
    }
}
