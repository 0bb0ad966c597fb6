using System;

namespace sps_signer
{
    /// <summary>
    /// A certificate as the plugin describes it. ValidFrom and ValidTo are local time. Invalid is
    /// set by SpsApplicationContext for this run and never stored.
    /// </summary>
    public class CertificateData
    {
        public string Thumbprint { get; set; }

        public string Subject { get; set; }

        public string Issuer { get; set; }

        public DateTime ValidFrom { get; set; }

        public DateTime ValidTo { get; set; }

        public bool IsHardware { get; set; }

        public bool Invalid { get; set; }
    }
}
