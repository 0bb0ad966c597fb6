using System.Windows.Forms;

namespace sps_signer
{
    /// <summary>
    /// Asks the PIN of the key container for one client token.
    /// </summary>
    public partial class PincodeForm : Form
    {
        public PincodeForm()
        {
            InitializeComponent();
        }

        public void SetClientUuid(string token) => tokenLabel.Text = token;

        public string GetPincode() => pincodeTextBox.Text;
    }
}
