/*
 * Edits the service address, polling interval, autostart flag and the list of clients, each a Guid
 * token bound to a chosen CertificateData. The caller fills it through the Set methods before
 * showing it, and reads the Get methods, StartRequest and EnteredPin after it closes. Three
 * dictionaries keyed by token hold the shared state: the certificate, the user name fetched from
 * the service, and the label that drawRow rewrites. Service calls use whatever address is in the
 * URL box at that moment.
 */
using sps_signer.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Text.Json;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace sps_signer
{
    /// <summary>
    /// Settings dialog: service address, interval, autostart and the clients, each a token with
    /// its certificate.
    /// </summary>
    public partial class ConfigForm : Form
    {
        public ConfigForm()
        {
            InitializeComponent();
            // The panel becomes a single top-down column that scrolls once the rows overflow its
            // height.
            clientsPanel.AutoScroll = true;
            clientsPanel.FlowDirection = FlowDirection.TopDown;
            clientsPanel.WrapContents = false;
        }

        /// <summary>
        /// Set by the save-and-start button; EnteredPin then holds the PIN (null where none is
        /// needed) of each client whose container it opened.
        /// </summary>
        public bool StartRequest { get; private set; } = false;

        public Dictionary<Guid, string> EnteredPin { get; } = new Dictionary<Guid, string>();

        public void SetUrl(string url) => urlTextBox.Text = url;

        public string GetUrl() => urlTextBox.Text;

        public void SetInterval(int interval) => intervalUpDown.Value = interval;

        public int GetInterval() => (int)intervalUpDown.Value;

        public void SetAutostart(bool autostart) => autostartCheckBox.Checked = autostart;

        public bool GetAutostart() => autostartCheckBox.Checked;

        public void SetCertificateData(Dictionary<Guid, CertificateData> data)
        {
            foreach (KeyValuePair<Guid, CertificateData> client in data)
            {
                // Rows added here start with no user name; OnLoad fills the names once the dialog
                // is shown.
                _clients[client.Key] = client.Value;
                addRow(client.Key);
            }
        }

        /// <summary>
        /// A new dictionary is returned, so later edits in the dialog don't change it, though the
        /// CertificateData objects themselves are shared.
        /// </summary>
        public Dictionary<Guid, CertificateData> GetCertificateData() => new Dictionary<Guid, CertificateData>(_clients);

        /// <summary>
        /// The user names are not stored, so they are asked again when the dialog opens.
        /// </summary>
        private async void OnLoad(object sender, EventArgs e)
        {
            // Iterates over a snapshot of the keys because each await lets the user add or delete
            // clients meanwhile; the _rows check skips tokens deleted before their answer arrived.
            foreach (Guid token in new List<Guid>(_clients.Keys))
            {
                string name = await requestUserName(token);
                if (name != null && _rows.ContainsKey(token))
                {
                    _names[token] = name;
                    drawRow(token);
                }
            }
        }

        /// <summary>
        /// A token is added only when it is a Guid that the service accepts and a certificate is
        /// chosen for it.
        /// </summary>
        private async void OnAddClient(object sender, EventArgs e)
        {
            if (!Guid.TryParse(tokenTextBox.Text.Trim(), out Guid token))
            {
                MessageBox.Show("Токен должен быть в формате GUID.", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            if (_clients.ContainsKey(token))
            {
                MessageBox.Show("Этот токен уже добавлен.", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            // A null name means the token info request to the current address did not give a valid
            // result.
            string name = await requestUserName(token);
            if (name == null)
            {
                MessageBox.Show(string.Format("Сервис не принял токен {0}.", token), "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            CertificateData data = selectCertificate();
            // Nothing is stored if the certificate choice is cancelled, and the token text stays
            // in the box for another try.
            if (data != null)
            {
                _names[token] = name;
                _clients[token] = data;
                addRow(token);
                tokenTextBox.Clear();
            }
        }

        private async void OnTokenLink(object sender, EventArgs e)
        {
            SpsResult result = await SpsCaller.RequestTokenLink(urlTextBox.Text);
            if (!result.Valid)
            {
                MessageBox.Show(string.Format("Не удается получить ссылку, {0}", result.ResultCode), "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            string link = JsonDocument.Parse(result.Payload).RootElement.GetProperty("url").GetString();
            try
            {
                // If the link cannot be opened, it is shown in a message box instead so the user
                // can still reach it.
                Process.Start(link);
            }
            catch
            {
                MessageBox.Show(link, "Получите токен по ссылке", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void OnSaveAndStart(object sender, EventArgs e)
        {
            // StartRequest is set before the containers are checked, so it is true however many
            // validate; only clients whose container validates get an EnteredPin entry.
            StartRequest = true;
            foreach (KeyValuePair<Guid, CertificateData> client in _clients)
            {
                if (SpsApplicationContext.ValidateContainer(client.Value.Thumbprint, client.Value.IsHardware,
                                                            client.Key.ToString(), out string pin))
                {
                    EnteredPin[client.Key] = pin;
                }
            }
            DialogResult = DialogResult.OK;
        }

        private async Task<string> requestUserName(Guid token)
        {
            SpsResult result = await SpsCaller.RequestTokenInfo(urlTextBox.Text, token);
            // Reads the name property of the token info payload; an invalid result gives null,
            // which both callers treat as a rejected token.
            return result.Valid ? JsonDocument.Parse(result.Payload).RootElement.GetProperty("name").GetString() : null;
        }

        /// <summary>
        /// Null when the choice is cancelled.
        /// </summary>
        private CertificateData selectCertificate()
        {
            SelectCertificateForm form = new SelectCertificateForm();
            form.Icon = Icon;
            foreach (CertificateData data in PluginUtils.CertificatesList())
            {
                form.AddControl(new CertificateControl(data));
            }
            return form.ShowDialog(this) == DialogResult.OK ? form.GetCertificateData() : null;
        }

        /// <summary>
        /// A row: the token, its user and its certificate, then icon_edit and icon_delete.
        /// </summary>
        private void addRow(Guid token)
        {
            Panel row = new Panel();
            // Rows are 24 pixels narrower than the panel, leaving room for its scroll bar, and the
            // label stops 46 pixels short of the row's right edge to make room for the two
            // 16-pixel icons at Width-44 and Width-22; a 454-pixel client width gives a 430-pixel
            // row, a 382-pixel label and icons at 386 and 408.
            row.Width = clientsPanel.ClientSize.Width - 24;
            row.Height = 40;
            row.BorderStyle = BorderStyle.FixedSingle;
            Label label = new Label();
            label.SetBounds(2, 2, row.Width - 48, 34);
            label.AutoEllipsis = true;
            row.Controls.Add(label);
            // The edit handler captures the token and replaces only its certificate; cancelling
            // the choice leaves the row unchanged.
            addIcon(row, Resources.icon_edit, row.Width - 44, (s, e) =>
            {
                CertificateData data = selectCertificate();
                if (data != null)
                {
                    _clients[token] = data;
                    drawRow(token);
                }
            });
            // Deleting removes the token from _clients and _rows but keeps its _names entry, then
            // disposes the row together with its label and icons.
            addIcon(row, Resources.icon_delete, row.Width - 22, (s, e) =>
            {
                _clients.Remove(token);
                _rows.Remove(token);
                clientsPanel.Controls.Remove(row);
                row.Dispose();
            });
            _rows[token] = label;
            clientsPanel.Controls.Add(row);
            drawRow(token);
        }

        private static void addIcon(Panel row, Image image, int left, EventHandler click)
        {
            PictureBox icon = new PictureBox();
            icon.SetBounds(left, 12, 16, 16);
            icon.Image = image;
            icon.Cursor = Cursors.Hand;
            icon.Click += click;
            row.Controls.Add(icon);
        }

        private void drawRow(Guid token)
        {
            // A token whose name is not yet known shows an empty name, since TryGetValue leaves
            // name null and string.Format prints null as empty; the label gets token and user on
            // one line and the certificate subject on the next.
            _names.TryGetValue(token, out string name);
            _rows[token].Text = string.Format("{0}  {1}\n{2}", token, name, _clients[token].Subject);
        }

        private Dictionary<Guid, CertificateData> _clients = new Dictionary<Guid, CertificateData>();
        private Dictionary<Guid, string> _names = new Dictionary<Guid, string>();
        private Dictionary<Guid, Label> _rows = new Dictionary<Guid, Label>();
    }
}
