using System.Collections.Generic;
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

    /// <summary>
    /// Информация о видео, найденном на странице.
    /// </summary>
    public class MediaInfo
    {
        /// <summary>
        /// Качества видео, по одному файлу на каждое.
        /// </summary>
        public List<QualityInfo> QualityInfos { get; } = new List<QualityInfo>();

        public string Title { get; set; }

        /// <summary>
        /// Длительность в секундах.
        /// </summary>
        public int Duration { get; set; }
    }
}
