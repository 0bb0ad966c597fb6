namespace sps_signer
{
    /// <summary>
    /// The certificate chosen for one client token, as stored in the settings.
    /// </summary>
    public class CertificateSettings
    {
        public string Thumbprint { get; set; }

        public bool IsHardware { get; set; }
    }
}
