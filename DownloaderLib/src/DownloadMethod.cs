using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using CommonLib;

namespace DownloaderLib
{
    /// <summary>
    /// Абстрактный базовый класс метода загрузки. 
    /// От него наследуются все конкретные методы загрузки. 
    /// </summary>
    internal abstract class DownloadMethod
    {
        /// <summary>
        /// Прокси сервер
        /// </summary>
        protected ProxyInfo m_pInfo;

        /// <summary>
        /// Cookies
        /// </summary>
        protected CookieInfo m_cInfo;

        /// <summary>
        /// Загруженность части файла
        /// </summary>
        protected bool m_Downloaded;

        /// <summary>
        /// Url источника.
        /// </summary>
        protected string m_Url;

        /// <summary>
        /// Получение загруженности части файла.
        /// </summary>
        public bool Downloaded { get { return m_Downloaded; } }

        /// <summary>
        /// Свойство, отвечающее за прокси.
        /// </summary>
        public ProxyInfo ProxyInfo { get { return m_pInfo; } set { m_pInfo = value; } }

        /// <summary>
        /// Cookies
        /// </summary>
        public CookieInfo CookiesInfo { get { return m_cInfo; } set { m_cInfo = value; } }

        /// <summary>
        /// Свойство, отвечающее за источник.
        /// </summary>
        public string Url { get { return m_Url; } set { m_Url = value; } }

        /// <summary>
        /// Метод скачивания части файла по указанному url и с сохранением чанка.
        /// </summary>
        /// <param name="curChunk">Указанный чанк.</param>
        /// <param name="chunkCount">Количество всех чанков.</param>
        public abstract void downloadContent(Chunk curChunk, int chunkCount);
    }

    /// <summary>
    /// Метод загрузки с помощью WebClient.
    /// </summary>
    internal class WebClientMethod : DownloadMethod
    {
        #region Скачивание

        /// <summary>
        /// Метод скачивания части файла по указанному url и с сохранением чанка.
        /// </summary>
        /// <param name="curChunk">Указанный чанк.</param>
        /// <param name="chunkCount">Количество всех чанков.</param>
        public override void downloadContent(Chunk curChunk, int chunkCount)
        {
            try
            {
                int finalPosition = -1;
                //можно пытаться скачивать и несуществующую часть файла (переполнение)
                if (!(curChunk.ChunkID.Equals(Convert.ToString(chunkCount - 1))))
                {
                    finalPosition = curChunk.FinalPosition;
                }
                using (RangedWebClient request = new RangedWebClient(curChunk.StartPosition, finalPosition, m_pInfo, m_cInfo))
                {
                    curChunk.Buffer = request.DownloadData(m_Url);
                }
                m_Downloaded = true;
            }
            catch(Exception e) 
            {
                Console.WriteLine(e.Message);
                m_Downloaded = false;
            }
        }
        #endregion
    }

    /// <summary>
    /// Метод загрузки с помощью WebRequest.
    /// </summary>
    internal class RequestMethod : DownloadMethod
    {
        #region Скачивание

        /// <summary>
        /// Реализация метода скачивания части файла по указанному url и с сохранением чанка.
        /// </summary>
        /// <param name="curChunk">Указанный чанк.</param>
        /// <param name="chunkCount">Количество всех чанков.</param>
        public override void downloadContent(Chunk curChunk, int chunkCount)
        {
            if (String.IsNullOrEmpty(m_Url) || curChunk == null) { m_Downloaded = false; return; }

            HttpWebRequest request = null;

            try
            {
                request = getRequest(m_Url, m_pInfo);
            }
            catch (RequestCreationException) { m_Downloaded = false; return; }
            catch (ProxyCreationException) { m_Downloaded = false; return; }

            try
            {
                //если chunk не нулевой, нужно добавить запрашиваемый на сервере диапазон
                if (curChunk.StartPosition != 0)
                {
                    //если chunk последний, он дозагружается до конца
                    if (curChunk.ChunkID.Equals(Convert.ToString(chunkCount - 1)))
                    {
                        request.AddRange(curChunk.StartPosition);
                    }
                    else
                    {
                        request.AddRange(curChunk.StartPosition, curChunk.FinalPosition - 1);
                    }
                }
            }
            catch { m_Downloaded = false; return; }

            HttpWebResponse resp = null;
            
            try
            {
                resp = (HttpWebResponse)request.GetResponse();
            }
            catch {m_Downloaded = false; return;}

            try
            {
                curChunk.Buffer = new byte[curChunk.FinalPosition - curChunk.StartPosition];

                Byte[] buffer = new Byte[Constants.SIMPLE_PACKAGE_SIZE];

                int bytesRead = 0;
                int globalBytesRead = 0;

                using (Stream respStream = resp.GetResponseStream())
                {
                    //сохранение происходит целиком 
                    if (curChunk.StartPosition == 0)
                    {
                        while ((bytesRead = respStream.Read(buffer, 0, buffer.Length)) > 0)
                        {
                            //если количество считанных байт больше оставшегося до конца размера чанка
                            if (curChunk.FinalPosition <= globalBytesRead + bytesRead)
                            {
                                bytesRead = curChunk.FinalPosition - globalBytesRead;
                                if (bytesRead > 0)
                                {
                                    System.Buffer.BlockCopy(buffer, 0, curChunk.Buffer, globalBytesRead, bytesRead);
                                    globalBytesRead += bytesRead;
                                }

                                break;
                            }
                            //иначе всю порцию копируем и считаем дальше
                            System.Buffer.BlockCopy(buffer, 0, curChunk.Buffer, globalBytesRead, bytesRead);

                            globalBytesRead += bytesRead;
                        }
                    }
                    else
                    {
                        while ((bytesRead = respStream.Read(buffer, 0,buffer.Length)) > 0)
                        {
                            //всю порцию копируем и считаем дальше
                            System.Buffer.BlockCopy(buffer, 0, curChunk.Buffer, globalBytesRead, bytesRead);

                            globalBytesRead += bytesRead;
                        }
                    }
                }
                resp.Close();

                //ответ закончился раньше, чем пришел весь кусок
                if (globalBytesRead != curChunk.Buffer.Length) { m_Downloaded = false; return; }
            }
            catch { m_Downloaded = false; return; }

            m_Downloaded = true;
        }

        /// <summary>
        /// Метод для создания объекта HttpWebRequest. 
        /// </summary>
        /// <param name="url">Url для файла, который скачивается.</param>
        /// <param name="pInfo">Информация о прокси.</param>
        /// <returns></returns>
        private HttpWebRequest getRequest(string url, ProxyInfo pInfo)
        {
            HttpWebRequest req = null;
            
            try
            {
                req = (HttpWebRequest)HttpWebRequest.Create(url);

                req.Timeout = int.MaxValue;

                req.AllowAutoRedirect = true;

                req.UserAgent = "Mozilla/4.0 (compatible; MSIE 7.0; Windows NT 6.0)";
                req.Accept = "text/html,application/xhtml+xml,application/xml;q=0.9,*/*;q=0.8";
            }
            catch { throw new RequestCreationException(); }

            try
            {
                setProxy(req, pInfo);
            }
            catch { throw new ProxyCreationException (); }

            return (req);
        }

        /// <summary>
        /// Задание параметров прокси для запроса.
        /// </summary>
        /// <param name="request">Объект HttpWebRequest.</param>
        /// <param name="pInfo">Информация о прокси.</param>
        private void setProxy(WebRequest request, ProxyInfo pInfo)
        {
            if (pInfo != null)
            {
                WebProxy proxy = new WebProxy(pInfo.ProxyUrl);
                request.Proxy = proxy;

                if (!String.IsNullOrEmpty(pInfo.ProxyLogin) && !String.IsNullOrEmpty(pInfo.ProxyPassword))
                {
                    request.Proxy.Credentials = new NetworkCredential(pInfo.ProxyLogin, pInfo.ProxyPassword);
                }
            }
        }
        #endregion
    }
}
