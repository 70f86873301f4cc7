using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using CommonLib;

namespace ParserLib
{
    /// <summary>
    /// Парсер страницы видео. Видео находится по мета-тегам Open Graph:
    /// og:title - название, video:duration - длительность в секундах,
    /// каждый og:video (или og:video:url) - одно качество.
    /// </summary>
    public class Parser
    {
        #region Поля

        private string m_login;
        private string m_password;
        private string m_proxyAddress;
        private string m_proxyLogin;
        private string m_proxyPassword;

        /// <summary>
        /// Состояние парсера: End, когда разбор закончен (на любом пути).
        /// </summary>
        private volatile ParserState m_state;

        private Error m_error;
        private MediaInfo m_mediaInfo;

        #endregion

        #region Задание параметров

        public void setLogin(string login) { m_login = login; }
        public void setPassword(string password) { m_password = password; }
        public void setProxyAddress(string proxyAddress) { m_proxyAddress = proxyAddress; }
        public void setProxyLogin(string proxyLogin) { m_proxyLogin = proxyLogin; }
        public void setProxyPassword(string proxyPassword) { m_proxyPassword = proxyPassword; }

        #endregion

        #region Результаты

        public ParserState getParserState() { return m_state; }

        /// <summary>
        /// Success, если страница прочитана (даже без видео); INPUT_ARGUMENT_ERROR для пустой
        /// или неверной ссылки; INTERNET_CONNECTION_ERROR, если страницу не удалось прочитать.
        /// </summary>
        public Error getError() { return m_error; }

        public MediaInfo getMediaInfo() { return m_mediaInfo; }

        #endregion

        #region Разбор

        /// <summary>
        /// Запуск разбора страницы в фоновом потоке.
        /// </summary>
        /// <param name="url">Ссылка на страницу видео.</param>
        public void parse(string url)
        {
            m_state = ParserState.Parsing;
            Thread thread = new Thread(delegate() { parseInThread(url); });
            thread.IsBackground = true;
            thread.Start();
        }

        private void parseInThread(string url)
        {
            try
            {
                Uri pageUri;
                if (String.IsNullOrEmpty(url) || !Uri.TryCreate(url, UriKind.Absolute, out pageUri))
                {
                    m_error = Error.INPUT_ARGUMENT_ERROR;
                    return;
                }

                MediaInfo mediaInfo = new MediaInfo();
                try
                {
                    string page;
                    using (WebResponse response = createRequest(pageUri, "GET").GetResponse())
                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                    {
                        page = reader.ReadToEnd();
                    }

                    foreach (Match meta in Regex.Matches(page, @"<meta\s[^>]*>", RegexOptions.IgnoreCase))
                    {
                        string property = getAttribute(meta.Value, "property");
                        string content = getAttribute(meta.Value, "content");

                        if (property == "og:title")
                        {
                            mediaInfo.Title = content;
                        }
                        else if (property == "video:duration")
                        {
                            int duration;
                            if (Int32.TryParse(content, out duration)) mediaInfo.Duration = duration;
                        }
                        else if (property == "og:video" || property == "og:video:url")
                        {
                            //размер файла - из заголовков ответа на HEAD-запрос
                            QualityInfo qInfo = new QualityInfo();
                            qInfo.MediaUrl = new Uri(pageUri, content).AbsoluteUri;
                            using (WebResponse head = createRequest(new Uri(qInfo.MediaUrl), "HEAD").GetResponse())
                            {
                                qInfo.FileSize = (int)head.ContentLength;
                            }
                            mediaInfo.QualityInfos.Add(qInfo);
                        }
                    }
                }
                catch { m_error = Error.INTERNET_CONNECTION_ERROR; return; }

                m_mediaInfo = mediaInfo;
                m_error = Error.Success;
            }
            finally
            {
                m_state = ParserState.End;
            }
        }

        /// <summary>
        /// Значение атрибута тега (в кавычках), или null.
        /// </summary>
        private static string getAttribute(string tag, string name)
        {
            Match match = Regex.Match(tag, name + @"\s*=\s*(""([^""]*)""|'([^']*)')", RegexOptions.IgnoreCase);
            if (!match.Success) return null;
            return WebUtility.HtmlDecode(match.Groups[2].Success ? match.Groups[2].Value : match.Groups[3].Value);
        }

        /// <summary>
        /// Запрос через прокси (если задан) и с логином сайта (если задан).
        /// </summary>
        private HttpWebRequest createRequest(Uri uri, string method)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(uri);
            request.Method = method;

            if (!String.IsNullOrEmpty(m_proxyAddress))
            {
                WebProxy proxy = new WebProxy(m_proxyAddress);
                if (!String.IsNullOrEmpty(m_proxyLogin))
                {
                    proxy.Credentials = new NetworkCredential(m_proxyLogin, m_proxyPassword);
                }
                request.Proxy = proxy;
            }

            if (!String.IsNullOrEmpty(m_login))
            {
                request.Credentials = new NetworkCredential(m_login, m_password);
            }

            return request;
        }

        #endregion
    }
}
