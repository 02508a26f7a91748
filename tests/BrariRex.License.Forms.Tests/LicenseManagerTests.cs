/*
 * Tests a licence component hosted in a Windows Forms form, where each licence case is set up by
 * writing `*.srlic` files into the component's assembly folder. The constructor and `Dispose` both
 * delete every such file, so each test starts and ends with none. `ErrorCode` writes up to two
 * files, builds a fresh host form and returns the code carried by the `InvalidLicenseException`
 * that `ValidateLicense` throws. One test instead runs a real message loop, with a timer that
 * watches for the licence dialog and closes it.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BrariRex.License.Forms;
using BrariRex.License.Forms.Exceptions;
using Xunit;

namespace BrariRex.License.Forms.Tests
{
    /// <summary>
    /// The licence component as a host form uses it: a LicenseManager in the form's designer
    /// container, initialised with InitLicenseManager. Licence files are looked for beside the
    /// component's assembly.
    /// </summary>
    public sealed class LicenseManagerTests : IDisposable
    {
        /// <summary>
        /// The folder is shared by every test, because the licence files must sit beside the
        /// assembly that holds `LicenseManager`.
        /// </summary>
        private static readonly string Folder = Path.GetDirectoryName(typeof(LicenseManager).Assembly.Location);

        private sealed class HostForm : Form
        {
            private readonly IContainer components = new Container();
            public readonly LicenseManager Manager;

            public HostForm()
            {
                // The manager is placed in the form's own container, as designer code would do,
                // before `InitLicenseManager` is called on the form.
                Manager = new LicenseManager(components);
                this.InitLicenseManager();
            }
        }

        /// <summary>
        /// xUnit makes a new instance for each test and disposes it afterwards, so licence files
        /// are deleted both before and after every test.
        /// </summary>
        public LicenseManagerTests() => Dispose();

        public void Dispose()
        {
            foreach (var file in Directory.GetFiles(Folder, "*.srlic"))
                File.Delete(file);
        }

        /// <summary>
        /// A null content writes no file, so `ErrorCode(null)` is the no-licence case.
        /// `Assert.Throws` fails the test if validation does not throw.
        /// </summary>
        private int ErrorCode(string licenseFileContent, string secondFileContent = null)
        {
            // Files are cleared again here because one test calls `ErrorCode` several times in a
            // row.
            Dispose();
            if (licenseFileContent != null)
                File.WriteAllText(Path.Combine(Folder, "a.srlic"), licenseFileContent);
            if (secondFileContent != null)
                File.WriteAllText(Path.Combine(Folder, "b.srlic"), secondFileContent);
            using (var form = new HostForm())
                return Assert.Throws<InvalidLicenseException>(() => form.Manager.ValidateLicense()).ErrorCode;
        }

        [Fact]
        public void MissingLicenseFile_IsCode1000()
        {
            Assert.Equal(1000, ErrorCode(null));
            // `GetLicenseInfo` reports the same missing-file code as `ValidateLicense`.
            using (var form = new HostForm())
                Assert.Equal(1000, Assert.Throws<InvalidLicenseException>(() => form.Manager.GetLicenseInfo()).ErrorCode);
        }

        [Fact]
        public void ShownHostWithoutLicense_ShowsTheDialogAndEndsTheApplication()
        {
            string message = null;
            var timedOut = false;
            using (var form = new HostForm())
            using (var timer = new Timer { Interval = 100 })
            {
                var started = DateTime.Now;
                // The tick runs on the UI thread every 100 ms. If no dialog has appeared after 20
                // seconds, it closes the form itself, so `Application.Run` returns and `timedOut`
                // fails the test instead of hanging.
                timer.Tick += (s, e) =>
                {
                    var dialog = Application.OpenForms.OfType<InvalidLicenseForm>().FirstOrDefault();
                    if (dialog != null)
                    {
                        message = dialog.Controls["textMessage"].Text;
                        dialog.Close();
                    }
                    else if (DateTime.Now - started > TimeSpan.FromSeconds(20))
                    {
                        timedOut = true;
                        form.Close();
                    }
                };
                timer.Start();
                // Returns once the manager calls Application.Exit after the dialog.
                Application.Run(form);
            }

            Assert.False(timedOut);
            Assert.StartsWith("Kod błędu: 1000", message);
        }

        [Fact]
        public void BrokenLicenseFiles_HaveTheirCodes()
        {
            // Two files give 1011, a blank file gives 1031, one part with no `#` gives 1032, and
            // three `#`-separated parts give 1033.
            Assert.Equal(1011, ErrorCode("a#b", "c#d"));
            Assert.Equal(1031, ErrorCode(" "));
            Assert.Equal(1032, ErrorCode("QUJD"));
            Assert.Equal(1033, ErrorCode("QUJD#QUJD#QUJD"));
        }

        [Fact]
        public void LicenseNotSignedByTheVendor_IsCode2001()
        {
            // The body is a base64 XML root and the signature is 1024 zero bytes, joined with `#`.
            // The file's shape passes, but its signature does not.
            var body = Convert.ToBase64String(Encoding.UTF8.GetBytes("<LicenseFile/>"));
            var signature = Convert.ToBase64String(new byte[1024]);

            Assert.Equal(2001, ErrorCode(body + "#" + signature));
        }

        [Fact]
        public void CreateRequest_WritesAnEncryptedRequest_AndNeedsTheClient()
        {
            var file = Path.GetTempFileName();
            using (var form = new HostForm())
            {
                form.Manager.CreateRequest(file, "K-0001", "Firma Testowa");
                // A blank client value is refused with `ArgumentException` before anything is
                // written, as the `File.Exists` check below confirms.
                Assert.Throws<ArgumentException>(() => form.Manager.CreateRequest(file + ".2", " ", "Firma Testowa"));
            }

            var body = File.ReadAllText(file);
            // The request file is base64 of exactly 1024 bytes, and the client id does not appear
            // in the decoded bytes.
            Assert.Equal(1024, Convert.FromBase64String(body).Length);
            Assert.DoesNotContain("K-0001", Encoding.UTF8.GetString(Convert.FromBase64String(body)));
            Assert.False(File.Exists(file + ".2"));
        }
    }
}
