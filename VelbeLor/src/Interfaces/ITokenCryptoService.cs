/*
 * Encrypts text and decrypts it back from a Base64 cipher string.
 */
namespace VelbeLor.Interfaces;

public interface ITokenCryptoService
{
    string Encrypt(string plainText);
    string Decrypt(string cipherBase64);
}
