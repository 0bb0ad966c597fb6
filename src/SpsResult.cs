/*
 * Carries one call outcome: a success flag, status or error text, and the response body,
 * defaulting to failure.
 */
namespace sps_signer
{
    public class SpsResult
    {
        public bool Valid { get; set; }
        public string ResultCode { get; set; }
        public string Payload { get; set; }

        public SpsResult()
        {
            Valid = false;
            ResultCode = "Undefined";
            Payload = "";
        }
    }
}
