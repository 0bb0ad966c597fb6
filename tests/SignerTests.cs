/*
 * The tests run the program's own settings, plugin, form, logger, caller and autostart classes.
 * The static constructor builds a certificate store once and points SELDERIO_STORE at it before
 * any test runs. The signing-cycle test starts the edo-server program under mono on a free local
 * port and runs SpsApplicationContext on its own STA thread. It then reads the server's console
 * output to see which documents were verified. Parallel runs are turned off because the tests
 * share the registry key, the certificate store, today's log file and the task file.
 */
using Microsoft.Win32;
using Microsoft.Win32.TaskScheduler;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Security.Principal;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using Task = System.Threading.Tasks.Task;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace sps_signer.Tests
{
    /// <summary>
    /// Runs the program's own classes against the plugin stand-in (a store made by make-store) and,
    /// for the signing cycle, the EDO service stand-in.
    /// </summary>
    public class SignerTests
    {
        /// <summary>
        /// Four levels above the folder of the test binaries; the make-store script is found under
        /// it.
        /// </summary>
        static readonly string Root = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../.."));

        /// <summary>
        /// Runs once, before the first test, and blocks until make-store exits. The variable is set
        /// only in this process's environment.
        /// </summary>
        static SignerTests()
        {
            string store = Path.Combine(Path.GetTempPath(), "sps-signer-tests-store");
            Process.Start("bash", string.Format("\"{0}/stubs/selderio-plugin/make-store\" \"{1}\"", Root, store)).WaitForExit();
            Environment.SetEnvironmentVariable("SELDERIO_STORE", store);
        }

        /// <summary>
        /// Single throws unless exactly one certificate in the store has that subject.
        /// </summary>
        static CertificateData Cert(string cn) => PluginUtils.CertificatesList().Single(c => c.Subject == "CN=" + cn);

        [Fact]
        public void SettingsAreReadBackAndNeedUrlAndClient()
        {
            // With false, DeleteSubKeyTree does not throw when the key is absent, so reading
            // starts from no settings at all.
            Registry.CurrentUser.DeleteSubKeyTree(ConfigConstants.RegistryPath, false);
            ConfigSettings none = new ConfigSettings();
            none.ReadSettings();
            Assert.False(none.Valid);

            Guid kept = Guid.NewGuid(), removed = Guid.NewGuid();
            ConfigSettings saved = new ConfigSettings { Url = "http://localhost/", Interval = 45, Autostart = true };
            saved.Clients = new Dictionary<Guid, CertificateSettings>
            {
                [kept] = new CertificateSettings { Thumbprint = "AB", IsHardware = true },
                [removed] = new CertificateSettings { Thumbprint = "CD" },
            };
            // Saving again after removing a client must drop that client's data, since the
            // read-back keys below must be only the kept one.
            saved.SaveSettings();
            Assert.True(saved.Valid);
            saved.Clients.Remove(removed);
            saved.SaveSettings();

            ConfigSettings read = new ConfigSettings();
            read.ReadSettings();
            Assert.True(read.Valid);
            Assert.Equal(("http://localhost/", 45, true), (read.Url, read.Interval, read.Autostart));
            Assert.Equal(new[] { kept }, read.Clients.Keys);
            Assert.Equal(("AB", true), (read.Clients[kept].Thumbprint, read.Clients[kept].IsHardware));

            // An empty client map makes the settings invalid, both on the saved object and after
            // reading back, even though Url is still set.
            read.Clients.Clear();
            read.SaveSettings();
            Assert.False(read.Valid);
            read.ReadSettings();
            Assert.False(read.Valid);
        }

        [Fact]
        public void PluginFindsChecksPinsAndSignsVerifiably()
        {
            CertificateData pin = Cert("Сертификат с PIN"), nopin = Cert("Сертификат без PIN"), expired = Cert("Просроченный сертификат");
            // The thumbprint is given in lower case, so the lookup must not depend on case; "00"
            // matches no certificate and gives null.
            Assert.Equal(nopin.ValidTo, PluginUtils.FindCertificate(nopin.Thumbprint.ToLower()).ValidTo);
            Assert.Null(PluginUtils.FindCertificate("00"));
            Assert.True(SpsApplicationContext.CheckValidityPeriod(pin));
            Assert.False(SpsApplicationContext.CheckValidityPeriod(expired));
            Assert.True(PluginUtils.PincodeNeeded(pin.Thumbprint));
            Assert.False(PluginUtils.PincodeNeeded(nopin.Thumbprint));
            Assert.True(PluginUtils.TryContainer(pin.Thumbprint, "1234"));
            Assert.False(PluginUtils.TryContainer(pin.Thumbprint, "0000"));

            // Two SHA-256 digests, of the one-byte inputs {1} and {2}, are sent base64-encoded
            // under the ids doc0 and doc1.
            byte[][] digests = { SHA256.Create().ComputeHash(new byte[] { 1 }), SHA256.Create().ComputeHash(new byte[] { 2 }) };
            List<HashPayload> hashes = digests.Select((d, i) => new HashPayload("doc" + i, Convert.ToBase64String(d))).ToList();
            // A wrong PIN gives null instead of signatures; the same list is then passed again
            // with the right PIN.
            Assert.Null(PluginUtils.SignHashes(ref hashes, pin.Thumbprint, "0000"));
            List<SignaturePayload> signed = PluginUtils.PrepareSignaturePayload(PluginUtils.SignHashes(ref hashes, pin.Thumbprint, "1234"));

            // VerifyHash checks against the raw digest, so each signature must be PKCS#1 v1.5 over
            // SHA-256 of the given digest, not over a re-hashed value.
            RSA key = new X509Certificate2(Convert.FromBase64String(PluginUtils.GetCertificateContent(pin.Thumbprint))).GetRSAPublicKey();
            Assert.Equal(new[] { "doc0", "doc1" }, signed.Select(s => s.Id));
            for (int i = 0; i < 2; i++)
            {
                Assert.True(key.VerifyHash(digests[i], Convert.FromBase64String(signed[i].Signature), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
            }
        }

        [Fact]
        public void SaveAndStartKeepsPinOfEachClient()
        {
            CertificateData nopin = Cert("Сертификат без PIN");
            Guid token = Guid.NewGuid();
            // The form must be shown because Button.PerformClick does nothing unless the button
            // can be selected.
            using (ConfigForm form = new ConfigForm())
            {
                form.SetCertificateData(new Dictionary<Guid, CertificateData> { [token] = nopin });
                form.Show();
                ((Button)form.Controls.Find("startButton", true)[0]).PerformClick();
                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.True(form.StartRequest);
                Assert.True(form.EnteredPin.ContainsKey(token));
                // For a certificate without a PIN, the token is still a key, but its value is
                // null.
                Assert.Null(form.EnteredPin[token]);
                Assert.Same(nopin, form.GetCertificateData()[token]);
            }
        }

        [Fact]
        public async Task AutostartSignsEveryDocumentOfTheToken()
        {
            // A log write that fails (a folder stands where the file goes) must not keep the log locked.
            string log = string.Format(@"{0}\log\{1:yyyy-MM-dd}.txt", Application.StartupPath, DateTime.Now);
            // A directory is made at the log file's path, so the write fails. It can only be
            // deleted afterwards if that write left it empty.
            if (File.Exists(log)) File.Delete(log);
            Directory.CreateDirectory(log);
            await Assert.ThrowsAnyAsync<Exception>(() => SpsLogger.LogError("-"));
            Directory.Delete(log);
            // Four concurrent writes must all finish before the 5 s delay does, which they cannot
            // do if the failed write kept the log locked.
            Task written = Task.WhenAll(Enumerable.Range(0, 4).Select(i => SpsLogger.LogInformation("{0}", i)));
            Assert.Same(written, await Task.WhenAny(written, Task.Delay(5000)));

            CertificateData nopin = Cert("Сертификат без PIN");
            // The token has a balance of 5 and two documents, so prepare offers ids 1 and 2
            // (Take(5) of two unsigned documents). The spent token has a balance of 0, so the
            // server answers prepare with 409.
            Guid token = Guid.NewGuid(), spent = Guid.NewGuid();
            string data = Path.GetTempFileName();
            File.WriteAllText(data, "{\"AppUrl\":\"-\",\"Tokens\":{\"" + token + "\":{\"User\":\"u\",\"Balance\":5,\"Documents\":[\"один\",\"два\"]},"
                + "\"" + spent + "\":{\"User\":\"s\",\"Balance\":0,\"Documents\":[\"три\"]}}}");
            // Port 0 lets the system choose a free port. The listener is stopped again so that the
            // server can bind that port.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string url = "http://127.0.0.1:" + port + "/";

            ProcessStartInfo info = new ProcessStartInfo("mono", string.Format("edo-server.exe {0} \"{1}\"", port, data))
            {
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory,
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            List<string> verified = new List<string>();
            using (Process server = Process.Start(info))
            {
                // The first line the server prints is "listening on", so reading it waits until
                // the server accepts requests.
                server.StandardOutput.ReadLine(); // listening on ...
                // The context created below starts from these saved settings: one client with the
                // PIN-less certificate, and Autostart on.
                ConfigSettings settings = new ConfigSettings { Url = url, Autostart = true };
                settings.Clients = new Dictionary<Guid, CertificateSettings> { [token] = new CertificateSettings { Thumbprint = nopin.Thumbprint } };
                settings.SaveSettings();

                ManualResetEventSlim done = new ManualResetEventSlim();
                // A Forms timer ticks on the UI thread, so ExitThread is called from the thread
                // that runs the message loop. The timer polls the done event every 200 ms.
                Thread ui = new Thread(() =>
                {
                    SpsApplicationContext context = new SpsApplicationContext();
                    System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 200 };
                    timer.Tick += (s, e) => { if (done.IsSet) context.ExitThread(); };
                    timer.Start();
                    Application.Run(context);
                });
                ui.SetApartmentState(ApartmentState.STA);
                ui.Start();
                try
                {
                    Task reading = Task.Run(() =>
                    {
                        // Reading stops after two verified lines, or when ReadLine returns null
                        // because the server's output has ended.
                        while (verified.Count < 2 && server.StandardOutput.ReadLine() is string line)
                        {
                            if (line.StartsWith("verified"))
                            {
                                verified.Add(line);
                            }
                        }
                    });
                    // A timeout does not fail here; missing lines make the final comparison fail
                    // instead.
                    await Task.WhenAny(reading, Task.Delay(60000));
                    // The 409 reply for a zero balance must come back from the caller with this
                    // result code.
                    Assert.Equal("Требуется пополнить баланс", (await SpsCaller.BulkSignaturePrepare(url, spent, nopin.Thumbprint)).ResultCode);
                }
                finally
                {
                    // The UI loop and the server are stopped even when an assertion above fails;
                    // Join waits at most 5 s.
                    done.Set();
                    ui.Join(5000);
                    server.Kill();
                }
            }
            Assert.Equal(new[] { "verified " + token + " 1: один", "verified " + token + " 2: два" }, verified);
        }

        [Fact]
        public void AutostartTaskIsRegisteredThenDisabledAndEnabledAgain()
        {
            string name = "SvedAutorun_" + WindowsIdentity.GetCurrent().Name.Split('\\').Last();
            // This is the same path that TaskFolder.FileOf builds. File.Delete does not throw when
            // the file is missing.
            string file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "TaskScheduler", name + ".task");
            File.Delete(file);

            SpsAutostart.CreateTask();
            Assert.Contains("Action=" + Path.GetFullPath(Application.ExecutablePath), File.ReadAllLines(file));
            Assert.True(TaskService.Instance.GetTask(name).Enabled);
            // After DeleteTask the task is still found, only disabled; creating it again must
            // enable it again.
            SpsAutostart.DeleteTask();
            Assert.False(TaskService.Instance.GetTask(name).Enabled);
            SpsAutostart.CreateTask();
            Assert.True(TaskService.Instance.GetTask(name).Enabled);
        }
    }
}
