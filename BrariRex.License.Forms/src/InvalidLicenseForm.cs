using System;
using System.Windows.Forms;

namespace BrariRex.License.Forms
{
    /// <summary>
    /// Shows why the licence check failed and lets the user write a licence request file.
    /// </summary>
    public partial class InvalidLicenseForm : Form
    {
        private readonly LicenseManager licenseManager;

        public InvalidLicenseForm(LicenseManager licenseManager, Exception exception)
        {
            InitializeComponent();

            this.licenseManager = licenseManager;
            // Both licence exceptions override ToString with the error code or the days left.
            textMessage.Text = exception.ToString();
        }

        private void buttonCreateRequest_Click(object sender, EventArgs e)
        {
            if (saveRequestDialog.ShowDialog(this) != DialogResult.OK)
                return;

            try
            {
                licenseManager.CreateRequest(saveRequestDialog.FileName, textClientId.Text, textClientName.Text);
                MessageBox.Show(this, "Zapisano wniosek o licencję: " + saveRequestDialog.FileName, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (ArgumentException ex)
            {
                MessageBox.Show(this, ex.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}
