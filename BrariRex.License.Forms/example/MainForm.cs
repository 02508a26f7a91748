using System.Windows.Forms;
using BrariRex.License.Forms;

namespace LicenseHostExample
{
    /// <summary>
    /// A host form: its designer container holds the licence manager, which checks the licence when
    /// the form is first shown.
    /// </summary>
    public partial class MainForm : Form
    {
        public MainForm()
        {
            InitializeComponent();
            this.InitLicenseManager();
        }
    }
}
