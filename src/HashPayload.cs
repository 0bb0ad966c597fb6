namespace sps_signer
{
    /// <summary>
    /// Pairs an Id with the hash to sign, as /prepare answers them.
    /// </summary>
    public class HashPayload
    {
        public HashPayload(string _id, string _hash)
        {
            Id = _id;
            Hash = _hash;
        }

        public string Id { get; set; }

        public string Hash { get; set; }
    }
}
