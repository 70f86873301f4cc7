using System.Net;

namespace CommonLib
{
    /// <summary>
    /// Информация о скачиваемом файле одного качества.
    /// </summary>
    public class QualityInfo
    {
        /// <summary>
        /// Url файла.
        /// </summary>
        public string MediaUrl { get; set; }

        /// <summary>
        /// Размер файла в байтах.
        /// </summary>
        public int FileSize { get; set; }

        /// <summary>
        /// Полный путь итогового файла.
        /// </summary>
        public string OutputPath { get; set; }
    }

    /// <summary>
    /// Информация о прокси сервере.
    /// </summary>
    public class ProxyInfo
    {
        public string ProxyUrl { get; set; }
        public string ProxyLogin { get; set; }
        public string ProxyPassword { get; set; }
    }

    /// <summary>
    /// Информация о cookies.
    /// </summary>
    public class CookieInfo
    {
        public CookieContainer Cookies { get; set; }
    }
}
