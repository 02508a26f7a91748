namespace FenvaLin.Interfaces
{
    /// <summary>
    /// Interface for service containing KSeF Token.
    /// </summary>
    public interface ITokenCryptoService
    {

        /// <summary>
        /// Encrypt value.
        /// </summary>
        string Encrypt(string plainText);

        /// <summary>
        /// Decrypting value.
        /// </summary>
        string Decrypt(string cipherBase64);
    }
}
