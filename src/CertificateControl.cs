/*
 * Shows one CertificateData as three text lines plus a property icon, and keeps a selection flag
 * that its parent panel treats as exclusive. The constructor only stores the data, so DrawData
 * must be called afterwards to fill the labels, which start with no text. Clicks on the control
 * body or any of its three labels run OnSelect, which walks the sibling controls and sets Selected
 * on each CertificateControl. The icon swaps its image on hover, and clicking it shows every
 * field, including thumbprint and hardware flag, in a message box.
 */
using sps_signer.Properties;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace sps_signer
{
    /// <summary>
    /// One certificate row of SelectCertificateForm. A click selects it, one at a time in its
    /// panel.
    /// </summary>
    public partial class CertificateControl : UserControl
    {
        public CertificateControl(CertificateData data)
        {
            InitializeComponent();
            _data = data;
            // The labels cover most of the control, so their clicks are routed to OnSelect too;
            // the designer wires only the control's own Click and the icon's events.
            foreach (Control ctl in new Control[] { subjectLabel, issuerLabel, validLabel })
            {
                ctl.Click += OnSelect;
            }
        }

        public bool Selected
        {
            get => _selected;
            set
            {
                _selected = value;
                BackColor = value ? SystemColors.Highlight : SystemColors.Control;
                ForeColor = value ? SystemColors.HighlightText : SystemColors.ControlText;
            }
        }

        /// <summary>
        /// A period that CheckValidityPeriod refuses is shown in red.
        /// </summary>
        public void DrawData()
        {
            subjectLabel.Text = _data.Subject;
            issuerLabel.Text = "Издатель: " + _data.Issuer;
            validLabel.Text = string.Format("Действителен с {0:dd.MM.yyyy HH:mm} по {1:dd.MM.yyyy HH:mm}", _data.ValidFrom, _data.ValidTo);
            if (!SpsApplicationContext.CheckValidityPeriod(_data))
            {
                validLabel.Text += " (недействителен)";
                validLabel.ForeColor = Color.Red;
            }
        }

        public CertificateData GetData() => _data;

        private void OnSelect(object sender, EventArgs e)
        {
            // Every CertificateControl sibling gets Selected set, true only for this one, so
            // exactly one row stays highlighted; other control types in the panel are skipped.
            foreach (Control ctl in Parent.Controls)
            {
                if (ctl is CertificateControl cert)
                {
                    cert.Selected = cert == this;
                }
            }
        }

        private void OnPropertyClick(object sender, EventArgs e)
        {
            MessageBox.Show(string.Format("Владелец: {0}\nИздатель: {1}\nДействителен с {2} по {3}\nОтпечаток: {4}\nАппаратный ключ: {5}",
                _data.Subject, _data.Issuer, _data.ValidFrom, _data.ValidTo, _data.Thumbprint, _data.IsHardware ? "да" : "нет"),
                "Сертификат", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        private void OnPropertyEnter(object sender, EventArgs e) => propertyPictureBox.Image = Resources.icon_certificate_property_hover;

        private void OnPropertyLeave(object sender, EventArgs e) => propertyPictureBox.Image = Resources.icon_certificate_property;

        private CertificateData _data;
        private bool _selected = false;
    }
}
