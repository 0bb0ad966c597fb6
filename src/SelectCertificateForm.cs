/*
 * Shows certificate controls in a vertical scrolling list and, when Choose is pressed, returns the
 * data of the one the user marked selected; Cancel closes the dialog through its preset
 * DialogResult.
 */
using System;
using System.Windows.Forms;

namespace sps_signer
{
    public partial class SelectCertificateForm : Form
    {
        public SelectCertificateForm()
        {
            InitializeComponent();
            flowCertLayoutPanel.AutoScroll = true;
            flowCertLayoutPanel.FlowDirection = FlowDirection.TopDown;
            flowCertLayoutPanel.WrapContents = false;
        }

        /// <summary>
        /// Each control spans the panel's client width less 24 pixels and draws its data before it
        /// is listed.
        /// </summary>
        public void AddControl(Control ctl)
        {
            ctl.Left = flowCertLayoutPanel.ClientRectangle.Left;
            ctl.Width = flowCertLayoutPanel.ClientSize.Width - 24;
            ((CertificateControl)ctl).DrawData();
            flowCertLayoutPanel.Controls.Add(ctl);
        }

        /// <summary>
        /// The first selected control wins and closes the dialog with OK; with none selected the
        /// dialog stays open.
        /// </summary>
        private void OnChoose(object sender, EventArgs e)
        {
            foreach (CertificateControl ctl in flowCertLayoutPanel.Controls)
            {
                if (ctl.Selected)
                {
                    _certificate = ctl.GetData();
                    DialogResult = DialogResult.OK;
                    return;
                }
            }
        }

        public CertificateData GetCertificateData() => _certificate;

        private CertificateData _certificate = null;
    }
}
