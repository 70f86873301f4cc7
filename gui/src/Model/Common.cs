/*
 * Application-wide constants: the number of saved account slots, the registry key that holds
 * them, and how many times a link is parsed before giving up.
 */
namespace gui.Model
{
    static class Common
    {
        public const int ACCOUNT_COUNT = 5;
        public const string REGISTRY_PATH_ACCOUNTS = @"Software\VideoDownloader\Accounts";
        public const int TRY_PARSE = 3;
    }
}
