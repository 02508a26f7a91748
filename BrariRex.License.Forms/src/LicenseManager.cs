/*
 * A form component that wires up the licensing services and checks the license once the host form
 * is first shown. Initialize must run before any other public method, because it creates the
 * services from the form's assembly and hooks the Shown event; until then the service fields are
 * null. Each check reads the license file, splits it into body and signature, verifies the
 * signature and only then reads the body.
 */
using BrariRex.License.Forms.Internal;
using BrariRex.License.Forms.Services;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using BrariRex.License.Forms.Exceptions;
using System.Reflection;

namespace BrariRex.License.Forms
{
    public class LicenseManager : Component, ILicenseManager
    {
        private ICryptoService cryptoService;
        private ILicenseService licenseService;
        private IProductInfoProvider productInfo;
        private IMachineFingerprint machineFingerprint;
        private IFileService fileService;

        public LicenseManager() { }

        public LicenseManager(IContainer container) : this()
        {
            // Registers under the name licenseManager, the key the container extensions look it up
            // by.
            container.Add(this, "licenseManager");
        }

        public void Initialize(Form form)
        {
            var assembly = form.GetType().Assembly;
            InitializeServices(assembly);

            form.Shown += Form_Shown;
        }

        /// <summary>
        /// An expiry warning only shows a dialog and lets the application go on; a license error or
        /// any other exception shows the dialog and then exits the application, with unexpected
        /// errors wrapped as UnknownError.
        /// </summary>
        private void Form_Shown(object sender, EventArgs evArgs)
        {
            try
            {
                ValidateLicense();
            }
            catch (LicenseExpirationWarning lew)
            {
                var fno = new InvalidLicenseForm(this, lew);
                fno.ShowDialog();
            }
            catch (InvalidLicenseException iLic)
            {
                var fno = new InvalidLicenseForm(this, iLic);
                fno.ShowDialog();
                Application.Exit();
            }
            catch (Exception ex)
            {
                var iLic = new InvalidLicenseException(LicenseErrorCode.UnknownError, ex.Message, ex);
                var fno = new InvalidLicenseForm(this, iLic);
                fno.ShowDialog();
                Application.Exit();
            }
        }

        public LicenseInfo GetLicenseInfo()
        {
            // Despite its name this holds the license file's text, not a path.
            var filename = fileService.GetLicenseFile();
            fileService.ExtractData(filename, out var body, out var signature);

            licenseService.CheckIntegrity(body, signature);

            return licenseService.GetLicenseInfo(body);
        }

        public void ValidateLicense()
        {
            var filename = fileService.GetLicenseFile();
            fileService.ExtractData(filename, out var body, out var signature);

            licenseService.CheckIntegrity(body, signature);

            licenseService.Validate(body);
        }

        public void CreateRequest(string filename, string clientId, string clientName)
        {
            var body = licenseService.CreateRequest(clientId, clientName);

            fileService.SaveRequest(filename, body);
        }

        private void InitializeServices(Assembly assembly)
        {
            cryptoService = new RsaCryptoService();
            machineFingerprint = new MachineFingerprint();
            productInfo = new ProductInfoProvider(assembly);
            licenseService = new LicenseService(cryptoService, machineFingerprint, productInfo);
            fileService = new FileService();
        }
    }
}
