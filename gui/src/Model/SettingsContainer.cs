/*
 * Holds the login, password and proxy settings for the whole application in static fields, so
 * every reader sees the last value written from anywhere. AccountManager.FillGlobalSettings writes
 * Login and Password, and each field stays null until something sets it.
 */
namespace gui.Model
{
    public class SettingsContainer
    {
        /// <summary>
        /// These are static backing fields, so there is one copy per process rather than one per
        /// instance.
        /// </summary>
        private static string _login;
        private static string _password;
        private static string _proxyUrl;
        private static string _proxyLogin;
        private static string _proxyPassword;

        public static string Login
        {
            get { return SettingsContainer._login; }
            set { SettingsContainer._login = value; }
        }
        public static string Password
        {
            get { return SettingsContainer._password; }
            set { SettingsContainer._password = value; }
        }
        public static string ProxyUrl
        {
            get { return SettingsContainer._proxyUrl; }
            set { SettingsContainer._proxyUrl = value; }
        }
        public static string ProxyLogin
        {
            get { return SettingsContainer._proxyLogin; }
            set { SettingsContainer._proxyLogin = value; }
        }
        public static string ProxyPassword
        {
            get { return SettingsContainer._proxyPassword; }
            set { SettingsContainer._proxyPassword = value; }
        }
    }
}
