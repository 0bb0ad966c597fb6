/*
 * Pairs one signature text with the identifier it belongs to.
 */
namespace sps_signer
{
    public class SignaturePayload
    {
        public SignaturePayload(string _id, string _sig)
        {
            Id = _id;
            Signature = _sig;
        }

        public string Id { get; set; }

        public string Signature { get; set; }
    }
}
