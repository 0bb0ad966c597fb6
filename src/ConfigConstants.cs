/*
 * Holds a fixed registry key path and a settings name as constants.
 */
namespace sps_signer
{
    public static class ConfigConstants
    {
        public const string RegistryPath = @"SOFTWARE\Wow6432Node\SeldeRio\APEdo";
        public const string ClientSettings = "Clients";
    }
}
