using System;
using System.Collections.Generic;
using System.Text.Json;

namespace sps_signer
{
    /// <summary>
    /// The program's layer over PluginApi. Parameters go as JSON text built like SpsCaller's
    /// requests; a null answer from the plugin means failure.
    /// </summary>
    public static class PluginUtils
    {
        public static List<CertificateData> CertificatesList()
        {
            List<CertificateData> list = new List<CertificateData>();
            string answer = PluginApi.CertificatesList(null);
            if (!string.IsNullOrEmpty(answer))
            {
                foreach (var element in JsonDocument.Parse(answer).RootElement.EnumerateArray())
                {
                    list.Add(readCertificate(element));
                }
            }
            return list;
        }

        /// <summary>
        /// Null when the plugin has no certificate with this thumbprint.
        /// </summary>
        public static CertificateData FindCertificate(string thumbprint)
        {
            string answer = PluginApi.FindCertificate(thumbprintParam(thumbprint));
            return string.IsNullOrEmpty(answer) ? null : readCertificate(JsonDocument.Parse(answer).RootElement);
        }

        /// <summary>
        /// The certificate as base64 DER, as /certificates takes it; null when not found.
        /// </summary>
        public static string GetCertificateContent(string thumbprint)
        {
            string answer = PluginApi.CertificateToBase64(thumbprintParam(thumbprint));
            return string.IsNullOrEmpty(answer) ? null : JsonDocument.Parse(answer).RootElement.GetProperty("Certificate").GetString();
        }

        public static bool PincodeNeeded(string thumbprint)
        {
            return !readResult(PluginApi.TryWithoutPin(thumbprintParam(thumbprint)));
        }

        /// <summary>
        /// Whether the PIN opens the key container of the certificate.
        /// </summary>
        public static bool TryContainer(string thumbprint, string pin)
        {
            return readResult(PluginApi.FindContainer(pinParam(thumbprint, pin, "")));
        }

        /// <summary>
        /// Returns the plugin's answer, a JSON array of {"Id","Signature"}, or null on failure.
        /// </summary>
        public static string SignHashes(ref List<HashPayload> hashes, string thumbprint, string pin)
        {
            string request = "";
            foreach (var item in hashes)
            {
                if (request.Length > 0)
                {
                    request += ",";
                }
                request += string.Format(@"{{""Id"": ""{0}"",""Hash"": ""{1}""}}", item.Id, item.Hash);
            }
            return PluginApi.SignHashArray(pinParam(thumbprint, pin, string.Format(@", ""Hashes"": [{0}]", request)));
        }

        /// <summary>
        /// Reads "id" and "signature" in any letter case, as SpsCaller.PrepareHashPayload does;
        /// an unparsable answer gives the entries collected so far.
        /// </summary>
        public static List<SignaturePayload> PrepareSignaturePayload(string signed)
        {
            List<SignaturePayload> sp = new List<SignaturePayload>();
            try
            {
                foreach (var element in JsonDocument.Parse(signed).RootElement.EnumerateArray())
                {
                    string id = null;
                    string signature = null;
                    foreach (var prop in element.EnumerateObject())
                    {
                        switch (prop.Name.ToLower())
                        {
                            case "id":
                                id = prop.Value.GetString();
                                break;
                            case "signature":
                                signature = prop.Value.GetString();
                                break;
                        }
                    }
                    if (!string.IsNullOrEmpty(id) && !string.IsNullOrEmpty(signature))
                    {
                        sp.Add(new SignaturePayload(id, signature));
                    }
                }
            }
            catch
            {

            }
            return sp;
        }

        private static string thumbprintParam(string thumbprint)
        {
            return string.Format("{{\"Thumbprint\": \"{0}\"}}", thumbprint);
        }

        private static string pinParam(string thumbprint, string pin, string rest)
        {
            return string.Format("{{\"Thumbprint\": \"{0}\", \"Pin\": \"{1}\"{2}}}", thumbprint, pin, rest);
        }

        private static bool readResult(string answer)
        {
            return !string.IsNullOrEmpty(answer) && JsonDocument.Parse(answer).RootElement.GetProperty("Result").GetBoolean();
        }

        /// <summary>
        /// The plugin gives the dates in UTC; they are kept in local time.
        /// </summary>
        private static CertificateData readCertificate(JsonElement element)
        {
            CertificateData data = new CertificateData();
            data.Thumbprint = element.GetProperty("Thumbprint").GetString();
            data.Subject = element.GetProperty("Subject").GetString();
            data.Issuer = element.GetProperty("Issuer").GetString();
            data.ValidFrom = element.GetProperty("ValidFrom").GetDateTime().ToLocalTime();
            data.ValidTo = element.GetProperty("ValidTo").GetDateTime().ToLocalTime();
            data.IsHardware = element.GetProperty("IsHardware").GetBoolean();
            return data;
        }
    }
}
