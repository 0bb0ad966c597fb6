/*
 * Loads and stores the program settings in the current user's registry: ReadSettings fills the
 * properties, and SaveSettings writes them back. Both methods recompute Valid, so callers can
 * check it after either call. Integers are written as DWORD values and booleans as 0 or 1, which
 * is what the int casts in ReadSettings expect.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;

namespace sps_signer
{
    /// <summary>
    /// Settings kept under HKEY_CURRENT_USER at ConfigConstants.RegistryPath: Url, Interval and
    /// Autostart, and one subkey per client token under ConfigConstants.ClientSettings.
    /// </summary>
    public class ConfigSettings
    {
        public string Url { get; set; }

        /// <summary>
        /// Seconds between batches.
        /// </summary>
        public int Interval { get; set; } = 30;

        public bool Autostart { get; set; }

        public Dictionary<Guid, CertificateSettings> Clients { get; set; }

        /// <summary>
        /// True when the address and at least one client are there.
        /// </summary>
        public bool Valid { get; set; }

        public void ReadSettings()
        {
            // Valid is cleared first, so a missing root key leaves it false while the other
            // properties keep their previous values.
            Valid = false;
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(ConfigConstants.RegistryPath))
            {
                if (key == null)
                {
                    return;
                }
                Url = (string)key.GetValue("Url", "");
                // Missing values fall back to 30 seconds and autostart off, matching the property
                // defaults.
                Interval = (int)key.GetValue("Interval", 30);
                Autostart = (int)key.GetValue("Autostart", 0) != 0;
                Clients = new Dictionary<Guid, CertificateSettings>();
                using (RegistryKey clients = key.OpenSubKey(ConfigConstants.ClientSettings))
                {
                    // A missing clients subkey gives an empty dictionary rather than null, so
                    // Clients is always set once the root key exists.
                    foreach (string token in clients?.GetSubKeyNames() ?? new string[0])
                    {
                        using (RegistryKey client = clients.OpenSubKey(token))
                        {
                            CertificateSettings certCfg = new CertificateSettings();
                            certCfg.Thumbprint = (string)client.GetValue("Thumbprint", "");
                            certCfg.IsHardware = (int)client.GetValue("IsHardware", 0) != 0;
                            // Each subkey name is the token text that SaveSettings writes with
                            // Guid.ToString.
                            Clients.Add(new Guid(token), certCfg);
                        }
                    }
                }
            }
            Valid = !string.IsNullOrEmpty(Url) && Clients.Count > 0;
        }

        /// <summary>
        /// Writes exactly the clients held, so a removed client is gone on the next read.
        /// </summary>
        public void SaveSettings()
        {
            Valid = false;
            // Valid stays false when the settings could not be written.
            try
            {
                using (RegistryKey key = Registry.CurrentUser.CreateSubKey(ConfigConstants.RegistryPath))
                {
                    key.SetValue("Url", Url ?? "");
                    key.SetValue("Interval", Interval, RegistryValueKind.DWord);
                    key.SetValue("Autostart", Autostart ? 1 : 0, RegistryValueKind.DWord);
                    // The whole clients subtree is deleted and rebuilt; false means no error is
                    // raised when it does not exist yet.
                    key.DeleteSubKeyTree(ConfigConstants.ClientSettings, false);
                    using (RegistryKey clients = key.CreateSubKey(ConfigConstants.ClientSettings))
                    {
                        // A null Clients writes an empty clients key.
                        foreach (KeyValuePair<Guid, CertificateSettings> client in Clients ?? new Dictionary<Guid, CertificateSettings>())
                        {
                            using (RegistryKey clientKey = clients.CreateSubKey(client.Key.ToString()))
                            {
                                clientKey.SetValue("Thumbprint", client.Value.Thumbprint ?? "");
                                clientKey.SetValue("IsHardware", client.Value.IsHardware ? 1 : 0, RegistryValueKind.DWord);
                            }
                        }
                    }
                }
                Valid = !string.IsNullOrEmpty(Url) && Clients != null && Clients.Count > 0;
            }
            catch (Exception e)
            {
                // Any registry failure is only logged; values written before the failure stay in
                // the registry.
                SpsLogger.LogError("Не удается сохранить настройки: {0}", e.Message);
            }
        }
    }
}
