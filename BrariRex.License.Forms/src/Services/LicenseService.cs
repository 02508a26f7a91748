/*
 * Builds encrypted license requests and checks signed license bodies against this machine and
 * product. A request is a LicenseRequest filled from the product and machine providers, serialized
 * to XML with DataContractSerializer and handed to the crypto service. A license body is Base64
 * text of a serialized LicenseFile; CheckIntegrity verifies its signature, while Validate and
 * GetLicenseInfo decode it without checking it again, so callers check integrity first.
 */
using BrariRex.License.Forms.Data;
using BrariRex.License.Forms.Exceptions;
using BrariRex.License.Forms.Internal;
using System;
using System.IO;
using System.Runtime.Serialization;
using System.Security.Cryptography;

namespace BrariRex.License.Forms.Services
{
    internal class LicenseService : ILicenseService
    {
        private readonly ICryptoService cryptoService;
        private readonly IMachineFingerprint machineInfoProvider;
        private readonly IProductInfoProvider productInfoProvider;
        public LicenseService(ICryptoService cryptoService, IMachineFingerprint machineInfoProvider, IProductInfoProvider productInfoProvider)
        {
            this.cryptoService = cryptoService ?? throw new ArgumentNullException(nameof(cryptoService));
            this.machineInfoProvider = machineInfoProvider ?? throw new ArgumentNullException(nameof(machineInfoProvider));
            this.productInfoProvider = productInfoProvider ?? throw new ArgumentNullException(nameof(productInfoProvider));
        }

        public string CreateRequest(string clientId, string clientName)
        {
            if (string.IsNullOrWhiteSpace(clientId))
                throw new ArgumentException($"'{nameof(clientId)}' cannot be null or whitespace.", nameof(clientId));

            if (string.IsNullOrWhiteSpace(clientName))
                throw new ArgumentException($"'{nameof(clientName)}' cannot be null or whitespace.", nameof(clientName));

            // The version is written with three parts, e.g. 2.1.0, whose major part Validate later
            // compares; RequestId is a new GUID in its hyphenated form, so each request differs.
            var lic = new LicenseRequest
            {
                Application = productInfoProvider.GetName(),
                Version = productInfoProvider.GetVersion().ToString(3),
                ClientId = clientId,
                ClientName = clientName,

                Hostname = machineInfoProvider.GetName(),
                RequestDate = DateTime.Now,
                RequestId = Guid.NewGuid().ToString("D"),
                Fingerprint = machineInfoProvider.GenerateFingerprint(),
            };

            string data = null;

            using (Stream stream = new MemoryStream())
            using (var reader = new StreamReader(stream))
            {
                DataContractSerializer serializer = new DataContractSerializer(typeof(LicenseRequest));
                serializer.WriteObject(stream, lic);
                // Rewinds the stream after writing so the reader starts at the serialized XML.
                stream.Position = 0;
                data = reader.ReadToEnd();
            }

            return cryptoService.EncryptRequest(data);
        }

        public void CheckIntegrity(string data, string signature)
        {
            // Verifies the signature over the body text exactly as stored in the file.
            var valid = cryptoService.VerifySignature(data, signature);
            if (!valid)
                throw new InvalidLicenseException(LicenseErrorCode.InvalidSignature, "Nie można zweryfikować integralności pliku licencji.", null);
        }

        public void Validate(string data)
        {
            // The body is Base64; invalid text throws FormatException before any check.
            var lic = Deserialize(Convert.FromBase64String(data));

            // Checks run in order and stop at the first failure: type, machine fingerprint,
            // product name, major version, expiry, then the near-expiry warning.
            if (lic.Type == LicenseType.None.ToString())
                throw new InvalidLicenseException(LicenseErrorCode.InvalidType, "Niewłaściwy rodzaj licencji.", null);

            var localFingerprint = machineInfoProvider.GenerateFingerprint();
            if (lic.Fingerprint != localFingerprint)
                throw new InvalidLicenseException(LicenseErrorCode.InvalidMachine, "Licencja została wygenerowana dla innego komputera.", null);

            if (lic.Application != productInfoProvider.GetName())
                throw new InvalidLicenseException(LicenseErrorCode.InvalidProduct, "Licencja nie odpowiada rodzajowi oprogramowania.", null);

            var tmpVersion = new Version(lic.Version);
            // Only the major part must match: a 2.1.0 license passes on product 2.5.0 and fails on
            // 3.0.0.
            if (tmpVersion.Major != productInfoProvider.GetVersion().Major)
                throw new InvalidLicenseException(LicenseErrorCode.InvalidVersion, "Licencja nie odpowiada wersji produktu.", null);

            if (lic.ExpiryDate < DateTime.Today)
                throw new InvalidLicenseException(LicenseErrorCode.LicenseExpired, "Licencja wygasła.", null);

            // Expiring in 10 days gives 10 < 14 and a warning; 14 days away gives none; today
            // gives 0 and a warning, since only dates before today count as expired.
            if ((lic.ExpiryDate - DateTime.Today).Days < 14)
                throw new LicenseExpirationWarning(lic.ExpiryDate);
        }

        public LicenseInfo GetLicenseInfo(string data)
        {
            var lic = Deserialize(Convert.FromBase64String(data));
            return new LicenseInfo(lic);
        }

        /// <summary>
        /// Copies the bytes into a memory stream and rewinds it so the serializer reads from the
        /// start.
        /// </summary>
        private LicenseFile Deserialize(byte[] data)
        {
            using (Stream ms = new MemoryStream())
            {
                ms.Write(data, 0, data.Length);
                ms.Position = 0;

                DataContractSerializer serializer = new DataContractSerializer(typeof(LicenseFile));
                return (LicenseFile)serializer.ReadObject(ms);
            }
        }
    }
}
