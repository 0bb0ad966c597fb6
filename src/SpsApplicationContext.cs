/*
 * Runs a tray application that signs document hashes in the background for each configured client
 * token. The constructor loads settings and resolves each client's certificate, and the tray menu
 * lets the user configure, start and stop. startSignerTask checks every certificate, collects PINs
 * and registers certificates before launching workerLoop on a pool thread. workerLoop repeatedly
 * asks the service for hashes, signs them under a shared mutex and posts the signatures back,
 * dropping tokens that fail. The UI handlers and the worker share _data, _pincode and the _exit
 * flag, and menu state changes are marshalled back to the UI thread through Invoke.
 */
using sps_signer.Properties;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace sps_signer
{
    internal class SpsApplicationContext : ApplicationContext
    {
        #region Nested Types
        /// <summary>
        /// Selects the balloon icon in popupMessage.
        /// </summary>
        public enum PopupSeverity
        {
            POPUP_INFORMATION,
            POPUP_WARNING,
            POPUP_ERROR
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Builds the per-token certificate tables from saved settings. A client is kept only if
        /// its certificate is found and its content is non-empty; if none survive, the settings are
        /// marked invalid so Start stays disabled.
        /// </summary>
        public SpsApplicationContext()
        {
            _signLock = new Mutex();
            _settings = new ConfigSettings();
            _settings.ReadSettings();
            if (_settings.Valid)
            {
                if (_settings.Clients != null)
                {
                    _data = new Dictionary<Guid, CertificateData>();
                    _certificate = new Dictionary<Guid, string>();
                    foreach (KeyValuePair<Guid, CertificateSettings> client in _settings.Clients)
                    {
                        CertificateData certData = PluginUtils.FindCertificate(client.Value.Thumbprint);
                        string certContent = PluginUtils.GetCertificateContent(client.Value.Thumbprint);
                        if (certData != null && !string.IsNullOrEmpty(certContent))
                        {
                            _data.Add(client.Key, certData);
                            _certificate.Add(client.Key, certContent);
                        }
                    }
                }
                // This also covers a null Clients list, where _data is never created.
                if (_data == null || _data.Count == 0)
                {
                    _settings.Valid = false;
                }
            }
            // Runs after validity is settled, because buildContextMenu reads _settings.Valid to
            // enable Start.
            InitializeContext();
            trayIcon.Visible = true;
            if (_settings.Valid)
            {
                if (_settings.Autostart)
                {
                    // Autostart only launches when at least one client resolved.
                    startSignerTask();
                }
            }
        }

        /// <summary>
        /// Creates the tray icon inside the components container so Dispose releases it, then
        /// attaches the context menu.
        /// </summary>
        private void InitializeContext()
        {
            components = new System.ComponentModel.Container();
            trayIcon = new NotifyIcon(components);

            trayIcon.Icon = Resources.AppIcon;
            trayIcon.Text = "Служба АП ЭДО";

            buildContextMenu();

            trayIcon.ContextMenuStrip = trayIconContextMenu;
        }
        #endregion

        #region Menu Handlers
        /// <summary>
        /// Signals the worker to stop and waits at most half a second for it; ExitThread then ends
        /// the message loop whether or not the worker has finished.
        /// </summary>
        private void exitItem_Click(object sender, EventArgs e)
        {
            _exit = true;
            // 1/2 seconds timeout
            if (_task != null)
            {
                _task.Wait(500);
            }
            // give the logger time to log before exiting
            Thread.Sleep(500);
            ExitThread();
        }

        private void startItem_Click(object sender, EventArgs e)
        {
            startSignerTask();
        }

        /// <summary>
        /// Only raises the flag and waits briefly. The worker notices the flag at the end of its
        /// current iteration, and the menu is reset by invokeStopMenu once workerLoop returns.
        /// </summary>
        private void stopItem_Click(object sender, EventArgs e)
        {
            _exit = true;
            if (_task != null)
            {
                _task.Wait(500);
            }
        }

        /// <summary>
        /// Opens the settings dialog prefilled from the current state. On OK it saves the client
        /// list, URL, interval and autostart, and creates or disables the scheduled task only when
        /// the autostart choice changed. If the settings are valid, it also replaces the in-memory
        /// tables.
        /// </summary>
        private void configItem_Click(object sender, EventArgs e)
        {
            ConfigForm conf = new ConfigForm();
            conf.Icon = trayIcon.Icon;
            if (_settings.Valid)
            {
                // заполняем начальными данными
                conf.SetCertificateData(_data);
                conf.SetUrl(_settings.Url);
                conf.SetInterval(_settings.Interval);
                conf.SetAutostart(_settings.Autostart);
            }
            else
            {
                // заполняем по умолчанию
                if (string.IsNullOrEmpty(_settings.Url))
                {
                    // Gives an unconfigured installation a default service address.
                    conf.SetUrl("https://edo.example/");
                }
            }
            if (conf.ShowDialog() == DialogResult.OK)
            {
                Dictionary<Guid, CertificateData> data = conf.GetCertificateData();
                // A null result leaves the saved client list untouched.
                if (data != null)
                {
                    _settings.Clients = new Dictionary<Guid, CertificateSettings>();
                    foreach (KeyValuePair<Guid, CertificateData> clientCfg in data)
                    {
                        CertificateSettings certCfg = new CertificateSettings();
                        certCfg.Thumbprint = clientCfg.Value.Thumbprint;
                        certCfg.IsHardware = clientCfg.Value.IsHardware;
                        _settings.Clients.Add(clientCfg.Key, certCfg);
                    }
                }
                _settings.Url = conf.GetUrl();
                _settings.Interval = conf.GetInterval();
                if (_settings.Autostart != conf.GetAutostart())
                {
                    _settings.Autostart = conf.GetAutostart();
                    if (_settings.Autostart)
                    {
                        SpsAutostart.CreateTask();
                    }
                    else
                    {
                        SpsAutostart.DeleteTask();
                    }
                }
                _settings.SaveSettings();
                // Start is enabled or disabled from the validity reported after saving.
                if (_settings.Valid)
                {
                    if (data != null)
                    {
                        _data = data;
                        // Certificate content is re-read for every client without the non-empty
                        // check the constructor applies.
                        _certificate = new Dictionary<Guid, string>();
                        foreach (KeyValuePair<Guid, CertificateData> client in _data)
                        {
                            string certContent = PluginUtils.GetCertificateContent(client.Value.Thumbprint);
                            _certificate.Add(client.Key, certContent);
                        }
                    }
                    startMenuItem.Enabled = true;
                    if (conf.StartRequest)
                    {
                        // PINs entered in the dialog replace any cached table, so startSignerTask
                        // does not prompt again for tokens present in it.
                        _pincode = conf.EnteredPin;
                        startSignerTask();
                    }
                }
                else
                {
                    startMenuItem.Enabled = false;
                }
            }
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// The menu order is Settings, Start, Stop and Exit, with separators. Start is enabled only
        /// for valid settings, and Stop only while the worker runs.
        /// </summary>
        private void buildContextMenu()
        {
            trayIconContextMenu = new ContextMenuStrip();
            trayIconContextMenu.SuspendLayout();

            closeMenuItem = new ToolStripMenuItem();
            startMenuItem = new ToolStripMenuItem();
            stopMenuItem = new ToolStripMenuItem();
            configMenuItem = new ToolStripMenuItem();

            // 
            // trayIconContextMenu
            // 
            trayIconContextMenu.Items.AddRange(new ToolStripItem[] {
                configMenuItem,           // Первый пункт меню
                new ToolStripSeparator(), // Разделитель
                startMenuItem,            // Второй пункт меню
                stopMenuItem,             // Третий пункт меню
                new ToolStripSeparator(), // Разделитель
                closeMenuItem             // Четвертый пункт меню
            });
            trayIconContextMenu.Name = "TrayIconContextMenu";
            // 
            // closeMenuItem
            // 
            closeMenuItem.Name = "CloseMenuItem";
            closeMenuItem.Text = "Выход";
            closeMenuItem.Click += exitItem_Click;
            // 
            // startMenuItem
            // 
            startMenuItem.Name = "StartMenuItem";
            startMenuItem.Text = "Старт";
            startMenuItem.Click += startItem_Click;
            startMenuItem.Enabled = _settings.Valid;
            // 
            // stopMenuItem
            // 
            stopMenuItem.Name = "StopMenuItem";
            stopMenuItem.Text = "Стоп";
            stopMenuItem.Click += stopItem_Click;
            stopMenuItem.Enabled = false;
            // 
            // configMenuItem
            // 
            configMenuItem.Name = "ConfigMenuItem";
            configMenuItem.Text = "Настройка";
            configMenuItem.Click += configItem_Click;

            trayIconContextMenu.ResumeLayout(false);
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
        }

        /// <summary>
        /// Hides the tray icon before the message loop ends so it is not left in the notification
        /// area.
        /// </summary>
        protected override void ExitThreadCore()
        {
            this.trayIcon.Visible = false;
            base.ExitThreadCore();
        }

        /// <summary>
        /// A PIN is always required for hardware keys; otherwise PluginUtils decides. The user is
        /// prompted for the PIN, labelled with the token, and it is checked against the container.
        /// Returns false with a null pin if the dialog is cancelled or left empty, and true with a
        /// null pin when no PIN is needed.
        /// </summary>
        public static bool ValidateContainer(string thumbprint, bool is_hardware, string token, out string pin)
        {
            bool result = false;
            string entered_pin = null;
            // для аппаратного ключа пинкод нужен всегда
            bool need_pincode = true;
            if (!is_hardware)
            {
                need_pincode = PluginUtils.PincodeNeeded(thumbprint);
            }
            if (need_pincode)
            {
                // ввод пинкода
                PincodeForm pincodeForm = new PincodeForm();
                pincodeForm.Icon = Resources.AppIcon;
                pincodeForm.SetClientUuid(token);
                if (pincodeForm.ShowDialog() == DialogResult.OK)
                {
                    entered_pin = pincodeForm.GetPincode();
                }
            }
            if (need_pincode && string.IsNullOrEmpty(entered_pin))
            {
                pin = null;
                return false;
            }
            if (need_pincode)
            {
                result = PluginUtils.TryContainer(thumbprint, entered_pin);
            }
            else
            {
                entered_pin = null;
                result = true;
            }
            pin = entered_pin;
            return result;
        }
        /// <summary>
        /// ValidFrom is inclusive and ValidTo exclusive against local time, so a certificate whose
        /// ValidTo equals now is already rejected; null data is rejected too.
        /// </summary>
        public static bool CheckValidityPeriod(CertificateData data)
        {
            bool result = false;
            if (data != null)
            {
                DateTime now = DateTime.Now;
                result = (data.ValidFrom <= now) && (data.ValidTo > now);
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Runs on a pool thread until _exit is set or no usable token remains.
        /// </summary>
        private async Task workerLoop()
        {
            _exit = false;
            SpsLogger.LogInformation("Сервис запущен, версия {0}", GetAppVersion());
            ShowPopupInformation("Сервис запущен");
            // Updates the menus on the UI thread without blocking this loop; the task is kept so
            // the stop update can be chained after it.
            Task startMenu = Task.Factory.StartNew(invokeStartMenu);
            // Starting at int.MaxValue makes the first pass run immediately. Each iteration sleeps
            // 500 ms, and a pass runs once counter exceeds Interval*2. With Interval 10, passes
            // are 21 sleeps apart, about 10.5 seconds plus processing time.
            int counter = int.MaxValue;
            do
            {
                if (counter > (_settings.Interval * 2))
                {
                    counter = 0;
                    // обрабатываем неограниченно подписей
                    // создаем отдельный список токенов, т.к. список может измениться в процессе обработки
                    List<Guid> tokens = new List<Guid>();
                    if (_data != null)
                    {
                        foreach (KeyValuePair<Guid, CertificateData> data in _data)
                        {
                            // Invalid marks tokens startSignerTask could not unlock or register;
                            // tokens doClient drops leave _data entirely.
                            if (!data.Value.Invalid)
                            {
                                tokens.Add(data.Key);
                            }
                        }
                    }
                    if (tokens.Count == 0)
                    {
                        // если вся работа прекратилась (выполнение невозможно), надо остановить весь сервис
                        ShowPopupError("Продолжение работы невозможно. Необходимо вмешательство пользователя.");
                        SpsLogger.LogError("Нет ни одной рабочей конфигурации, продолжение работы невозможно");
                        _exit = true;
                        break;
                    }
                    // перебираем доступные токены
                    foreach (Guid token in tokens)
                    {
                        // Tokens are processed one after another, and the result of doClient is
                        // not examined, so a failing token does not interrupt the others.
                        await doClient(token);
                    }
                }
                Thread.Sleep(500);
                counter++;
            } while (!_exit);
            // Chained so the stopped state is applied only after the running state, even if the
            // loop ended before the menu handle existed.
            startMenu.ContinueWith(t => invokeStopMenu());
            ShowPopupInformation("Сервис остановлен");
            await SpsLogger.LogInformation("Сервис остановлен");
        }

        /// <summary>
        /// Handles one token per pass: it checks validity, fetches pending hashes with /prepare,
        /// signs them and sends the signatures with /finish. Returns 1 when the token has expired
        /// (it is then removed) or signing fails; a token whose signing failed stays in _data and
        /// is tried again next pass. Returns 0 otherwise, including after service errors that are
        /// only logged.
        /// </summary>
        private async Task<int> doClient(Guid token)
        {
            if (!CheckValidityPeriod(_data[token])) // не пустая запись всегда
            {
                ShowPopupError("Неверный период действия сертификата");
                await SpsLogger.LogError("Неверный период действия сертификата, токен {0}", token.ToString());
                // workerLoop iterates its own copy of the keys, so this removal does not disturb
                // the current pass.
                _data.Remove(token);
                return 1;
            }
            // считываем пакет подписей
            string url = _settings.Url;
            // The thumbprint is read from the saved settings for this token, not from _data.
            string thumbprint = _settings.Clients[token].Thumbprint;
            SpsResult result = await SpsCaller.BulkSignaturePrepare(url, token, thumbprint);
            if (result.Valid)
            {
                // подписываем полученный пакет подписей
                List<HashPayload> hashPayload = SpsCaller.PrepareHashPayload(result);
                if (hashPayload.Count > 0)
                {
                    // Only one SignHashes call runs at a time under this mutex.
                    _signLock.WaitOne();
                    // The PIN is null for containers that need none, as stored by
                    // ValidateContainer.
                    string signed = PluginUtils.SignHashes(ref hashPayload, thumbprint, _pincode[token]);
                    _signLock.ReleaseMutex();
                    if (!string.IsNullOrEmpty(signed))
                    {
                        // помещаем полученные подписи в пакет (на месте)
                        List<SignaturePayload> SigPayload = PluginUtils.PrepareSignaturePayload(signed);
                        // передаем пакет подписей
                        if (SigPayload.Count > 0)
                        {
                            SpsResult fin = await SpsCaller.BulkSignatureFinish(url, token, SigPayload);
                            if (fin.Valid)
                            {
                                await SpsLogger.LogInformation("Подписано {0} документ(ов)", SigPayload.Count);
                            }
                            else
                            {
                                await SpsLogger.LogError("Ошибка вызова метода /finish, {0}", fin.ResultCode);
                            }
                        }
                        else
                        {
                            // Signing produced output, but no signature entries were built from
                            // it.
                            await SpsLogger.LogError("Обнаружено {0} документ(ов), но отсутствуют данные", hashPayload.Count);
                        }
                    }
                    else
                    {
                        ShowPopupError("Сбой при подписании документа. Необходимо вмешательство пользователя.");
                        await SpsLogger.LogError("Сбой при доступе к контейнеру для токена {0}", token.ToString());
                        return 1; // с этим токеном работа невозможна, но работу со всеми не прерываем
                    }
                }
            }
            else
            {
                await SpsLogger.LogError("Ошибка вызова метода /prepare, {0}", result.ResultCode);
            }
            return 0;
        }
        /// <summary>
        /// The caption is the tray tooltip text, an unknown severity shows no icon, and each
        /// balloon requests a 3000 ms display.
        /// </summary>
        private void popupMessage(PopupSeverity severity, string message)
        {
            string caption = trayIcon.Text;
            ToolTipIcon icon = ToolTipIcon.None;
            switch (severity)
            {
                case PopupSeverity.POPUP_INFORMATION:
                    icon = ToolTipIcon.Info;
                    break;
                case PopupSeverity.POPUP_WARNING:
                    icon = ToolTipIcon.Warning;
                    break;
                case PopupSeverity.POPUP_ERROR:
                    icon = ToolTipIcon.Error;
                    break;
            }
            trayIcon.ShowBalloonTip(3000, caption, message, icon);
        }
        /// <summary>
        /// Shows the balloon from a pool task, so the caller, including the worker thread, does not
        /// wait on it.
        /// </summary>
        public void ShowPopupInformation(string message)
        {
            Task.Factory.StartNew(() =>
            {
                popupMessage(PopupSeverity.POPUP_INFORMATION, message);
            });
        }
        public void ShowPopupWarning(string message)
        {
            Task.Factory.StartNew(() =>
            {
                popupMessage(PopupSeverity.POPUP_WARNING, message);
            });
        }
        public void ShowPopupError(string message)
        {
            Task.Factory.StartNew(() =>
            {
                popupMessage(PopupSeverity.POPUP_ERROR, message);
            });
        }
        /// <summary>
        /// Disables Start and Settings, then for each client checks the validity period, obtains a
        /// PIN unless one is cached, and registers the certificate with the service. Clients that
        /// fail are marked Invalid. The worker starts only if at least one client remains usable.
        /// </summary>
        private async void startSignerTask()
        {
            startMenuItem.Enabled = false;
            configMenuItem.Enabled = false;
            // проверяем срок действия сертификатов и всякие контейнеры
            List<Guid> marked_for_removal = new List<Guid>();
            foreach (KeyValuePair<Guid, CertificateData> client in _data)
            {
                if (!CheckValidityPeriod(client.Value))
                {
                    MessageBox.Show(string.Format("Неверный период действия сертификата для токена {0}.", client.Key.ToString()), "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // Expired clients are collected and removed after the loop, because a
                    // dictionary cannot change while it is enumerated.
                    marked_for_removal.Add(client.Key);
                    continue;
                }
                string foundPin;
                // A cached PIN skips the prompt, so after Stop and Start the user is not asked
                // again and the token is only re-registered.
                if ((_pincode == null) || !_pincode.TryGetValue(client.Key, out foundPin))
                {
                    if (ValidateContainer(client.Value.Thumbprint, client.Value.IsHardware,
                                           client.Key.ToString(), out string pin))
                    {
                        if (_pincode == null)
                        {
                            _pincode = new Dictionary<Guid, string>();
                        }
                        // Add cannot collide, because TryGetValue has just shown the key is
                        // absent.
                        _pincode.Add(client.Key, pin);
                        client.Value.Invalid = false;
                    }
                    else
                    {
                        MessageBox.Show(string.Format("Не удается проверить ключевой контейнер для токена {0}.", client.Key.ToString()), "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        client.Value.Invalid = true;
                        continue;
                    }
                }
                // регистрируем сертификат
                SpsResult SyncResult = await SpsCaller.PostCertificates(_settings.Url, client.Key, _certificate[client.Key]);
                if (!SyncResult.Valid)
                {
                    MessageBox.Show(string.Format("Не удается зарегистрировать сертификат для токена {0}.", client.Key.ToString()), "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    client.Value.Invalid = true;
                }
                else
                {
                    client.Value.Invalid = false;
                }
            }
            foreach (Guid removal in marked_for_removal)
            {
                _data.Remove(removal);
            }
            // проверяем количество действительных записей
            int clients = 0;
            foreach (KeyValuePair<Guid, CertificateData> client in _data)
            {
                if (!client.Value.Invalid)
                {
                    clients++;
                }
            }
            // With no usable client, the menus are restored here, because workerLoop, which
            // otherwise resets them, never starts.
            if (clients > 0)
            {
                // Task.Run unwraps the async workerLoop, so _task completes when the loop ends,
                // and Stop and Exit wait on that.
                _task = Task.Run(workerLoop);
            }
            else
            {
                startMenuItem.Enabled = true;
                configMenuItem.Enabled = true;
                ShowPopupError("Запуск невозможен, нет ни одной рабочей конфигурации");
                await SpsLogger.LogError("Запуск невозможен, нет ни одной рабочей конфигурации");
            }
        }

        /// <summary>
        /// Polls every 200 ms until the menu has a window handle, which Invoke needs, then applies
        /// the running state on the UI thread.
        /// </summary>
        private void invokeStartMenu()
        {
            // подождем пока сообщения пойдут
            do
            {
                Thread.Sleep(200);
            } while (!trayIconContextMenu.IsHandleCreated);
            trayIconContextMenu.Invoke(new Action(() =>
            {
                startMenuItem.Enabled = false;
                configMenuItem.Enabled = false;
                stopMenuItem.Enabled = true;
            }));
        }

        /// <summary>
        /// Uses the same wait, then restores the stopped state: Start and Settings on, Stop off.
        /// </summary>
        private void invokeStopMenu()
        {
            // подождем пока сообщения пойдут
            do
            {
                Thread.Sleep(200);
            } while (!trayIconContextMenu.IsHandleCreated);
            trayIconContextMenu.Invoke(new Action(() =>
            {
                startMenuItem.Enabled = true;
                configMenuItem.Enabled = true;
                stopMenuItem.Enabled = false;
            }));
        }

        /// <summary>
        /// Derives a timestamp from the version. Build counts days from the base date in the code,
        /// and Revision counts two-second steps. With Build 10 and Revision 1800, the result is ten
        /// days after the base plus 3600 seconds, one hour past midnight.
        /// </summary>
        public static string GetAppVersion()
        {
            Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            string AppVersion = version.ToString();
            DateTime CreateDateTime = new DateTime(2000, 1, 1).AddDays(version.Build);
            DateTime ChangeDateTime = CreateDateTime.AddSeconds(version.Revision * 2);
            return string.Format("{0} ({1})", AppVersion, ChangeDateTime);
        }

        #region Fields
        private System.ComponentModel.IContainer components;
        private NotifyIcon trayIcon;
        private ContextMenuStrip trayIconContextMenu;

        private ToolStripMenuItem closeMenuItem;
        private ToolStripMenuItem startMenuItem;
        private ToolStripMenuItem stopMenuItem;
        private ToolStripMenuItem configMenuItem;

        private ConfigSettings _settings;
        /// <summary>
        /// Certificate data per client token. Entries are removed when expired and flagged Invalid
        /// when unusable.
        /// </summary>
        private Dictionary<Guid, CertificateData> _data;
        /// <summary>
        /// Certificate content per token, which startSignerTask sends to the service.
        /// </summary>
        private Dictionary<Guid, string> _certificate;
        /// <summary>
        /// PIN per token, null for containers that need none. It is created on first need or
        /// replaced from the settings dialog.
        /// </summary>
        private Dictionary<Guid, string> _pincode;

        /// <summary>
        /// Written by the menu handlers and by workerLoop, and read by workerLoop at the end of
        /// each iteration.
        /// </summary>
        private bool _exit = false;
        /// <summary>
        /// Task of the running workerLoop, which Stop and Exit wait on; it stays set after the loop
        /// ends.
        /// </summary>
        private Task _task = null;

        /// <summary>
        /// Held around SignHashes in doClient.
        /// </summary>
        private Mutex _signLock = null;
        #endregion
    }
}
