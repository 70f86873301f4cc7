using CommonLib;
using System;
using System.Collections.Generic;
using System.Net;

namespace DownloaderLib
{
    /// <summary>
    /// Класс, скачивающий ресурс по кускам.
    /// </summary>
    internal class RangedWebClient: WebClient
    {
        /// <summary>
        /// Начальная позиция для скачивания куска.
        /// </summary>
        protected int _startRange;

        /// <summary>
        /// Конечная позиция для скачивания куска.
        /// </summary>
        protected int _finalRange;

        /// <summary>
        /// Информация о прокси сервере.
        /// </summary>
        protected ProxyInfo _pInfo;

        /// <summary>
        /// Информация о Cookies.
        /// </summary>
        protected CookieInfo _cInfo;

        #region Поля

        /// <summary>
        /// Получение и установка начальной позиции скачивания.
        /// </summary>
        public int StartRange { get { return _startRange; } set { _startRange = value; } }

        /// <summary>
        /// Получение и установка конечной позиции скачивания.
        /// </summary>
        public int FinalRange { get { return _finalRange; } set { _finalRange = value; } }

        /// <summary>
        /// Установка информации о прокси сервере.
        /// </summary>
        public ProxyInfo ProxyInfo { get { return _pInfo; } set { _pInfo = value; } }
        #endregion

        #region Конструкторы

        /// <summary>
        /// Конструктор RangedWebClient с заданием всех необходимых параметров.
        /// </summary>
        /// <param name="startRange">Начальная позиция скачивания.</param>
        /// <param name="finalRange">Конечная позиция скачивания.</param>
        /// <param name="pInfo">Информация о прокси сервере.</param>
        /// <param name="cInfo">Информация о Cookies.</param>
        public RangedWebClient(int startRange, int finalRange, ProxyInfo pInfo, CookieInfo cInfo)
        {
            _startRange = startRange;
            _finalRange = finalRange;
            _pInfo = pInfo;
            _cInfo = cInfo;
        }
        #endregion

        #region Управление классом

        /// <summary>
        /// Создание запроса с нужными параметрами.
        /// </summary>
        /// <param name="address">Url ресурса.</param>
        /// <returns>WebRequest с заданными параметрами.</returns>
        protected override WebRequest GetWebRequest(Uri address)
        {
            WebRequest request = base.GetWebRequest(address);
            if (request.GetType() == typeof(HttpWebRequest))
            {
                //установка нужного диапазона
                if (_finalRange == -1)
                {
                    ((HttpWebRequest)request).AddRange(_startRange);
                }
                else
                {
                    ((HttpWebRequest)request).AddRange(_startRange, _finalRange-1);
                }

                request.Timeout = int.MaxValue;

                //установка cookies
                setCookies((HttpWebRequest)request); 

                //установка прокси сервера
                setProxy((HttpWebRequest)request);
            }

            return request;
        }

        /// <summary>
        /// Метод для установки куков.
        /// </summary>
        /// <param name="request">Веб-запрос.</param>
        protected void setCookies(HttpWebRequest request)
        {
            if (_cInfo != null)
            {
                request.CookieContainer = _cInfo.Cookies;
            }
        }

        /// <summary>
        /// Метод для установки прокси сервера.
        /// </summary>
        /// <param name="request">Веб-запрос.</param>
        protected void setProxy(HttpWebRequest request)
        {
            if (_pInfo != null)
            {
                WebProxy proxy = new WebProxy(_pInfo.ProxyUrl);
                request.Proxy = proxy;

                if (!String.IsNullOrEmpty(_pInfo.ProxyLogin) && !String.IsNullOrEmpty(_pInfo.ProxyPassword))
                {
                    request.Proxy.Credentials = new NetworkCredential(_pInfo.ProxyLogin, _pInfo.ProxyPassword);
                }
            }
        }
        #endregion
        
    }
}
