using System;
using System.Collections.Generic;
using CommonLib;

namespace DownloaderLib
{
    /// <summary>
    /// Класс Загрузчик на основе протокола HTTP.
    /// </summary>
    public class HTTPDownloader : IDownloader, IStateListener
    {
        /// <summary>
        /// Sет возможных ошибок.
        /// </summary>
        private Error m_error;

        /// <summary>
        /// Информация о скачиваемом файле.
        /// </summary>
        private QualityInfo m_qInfo;

        /// <summary>
        /// Информация о cookies.
        /// </summary>
        private CookieInfo m_cInfo;
        
        /// <summary>
        /// Информация о прокси сервере.
        /// </summary>
        private ProxyInfo m_pInfo;

        /// <summary>
        /// Пул потоков для запуска параллельной закачки.
        /// </summary>
        private ThreadPoolExt m_threadPool;

        /// <summary>
        /// Прогресс закачки.
        /// </summary>
        private int m_progress;

        public EventHandler DownloadFinishedEventHandler;

        /// <summary>
        /// Конструктор без установки свойств в самом классе загрузчика 
        /// - установка только в пуле потоков. 
        /// </summary>
        public HTTPDownloader() 
        {
            m_threadPool = new ThreadPoolExt();

            //события получения информации о процессе загрузке и ее окончании
            m_threadPool.ProgressChangedEvent += progressChanged;
            m_threadPool.DownloadFinishedEvent += downloadFinished;
        }
        
        /// <summary>
        /// Конструктор загрузчика HTTP.
        /// </summary>
        /// <param name="qInfo">Информация о скачиваемом файле.</param>
        /// <param name="pInfo">Информация о прокси сервере.</param>
        /// <param name="cInfo">Информация о cookies.</param>
        public HTTPDownloader(QualityInfo qInfo, ProxyInfo pInfo, CookieInfo cInfo)
        { 
            m_threadPool = new ThreadPoolExt();

            //события получения информации о процессе загрузке и ее окончании
            m_threadPool.ProgressChangedEvent += progressChanged;
            m_threadPool.DownloadFinishedEvent += downloadFinished;

            m_qInfo = qInfo;
            m_pInfo = pInfo; 
            m_cInfo = cInfo;

            m_threadPool.setQualityInfo(m_qInfo);
            m_threadPool.setProxyInfo(m_pInfo);
            m_threadPool.setCookieInfo(cInfo);
        }

        /// <summary>
        /// Метод установки информации о скачиваемом файле.
        /// </summary>
        /// <param name="qInfo">Информация о скачиваемом файле.</param>
        public void setQualityInfo(QualityInfo qInfo)
        { 
            m_qInfo = qInfo;
            m_threadPool.setQualityInfo(m_qInfo);
        }

        /// <summary>
        /// Метод установки информации о прокси сервере.
        /// </summary>
        /// <param name="pInfo">Информация о прокси сервере.</param>
        public void setProxyInfo(ProxyInfo pInfo) 
        { 
            m_pInfo = pInfo;
            m_threadPool.setProxyInfo(m_pInfo);
        }

        /// <summary>
        /// Метод установки информации о cookies.
        /// </summary>
        /// <param name="cInfo">Информация о cookies.</param>
        public void setCookieInfo(CookieInfo cInfo)
        {
            m_cInfo = cInfo;
            m_threadPool.setCookieInfo(cInfo);
        }

        #region Управление закачкой

        /// <summary>
        /// Метод, инициализирующий закачку.
        /// </summary>
        public void download()
        {
            if (m_qInfo == null) { m_error = CommonLib.Error.INPUT_ARGUMENT_ERROR; return; }

            //создание чанк-мэпа
            List<Chunk> chunkMap = null;

            try
            {
                chunkMap = ChunkManager.createChunkMap(m_qInfo.FileSize);
            }
            catch (InputArgumentException) { m_error = CommonLib.Error.INPUT_ARGUMENT_ERROR; return; }
            catch { m_error = CommonLib.Error.UNEXPECTED_ERROR; return; }

            //посылка созданного чанк-мэпа пулу потоков
            m_threadPool.setChunkMap(chunkMap);

            //пусск процесса закачки
            try
            { 
                m_threadPool.start(); 
            }
            catch (FreeDiskSpaceException) { m_error = CommonLib.Error.HDD_SPACE_ERROR; }
            catch (DirectoryCreationException) { m_error = CommonLib.Error.UNEXPECTED_ERROR; }
            catch (InputArgumentException) { m_error = CommonLib.Error.INPUT_ARGUMENT_ERROR; }
            catch (ThreadInitializationException) { m_error = CommonLib.Error.UNEXPECTED_ERROR; }
            catch (TimerException) { m_error = CommonLib.Error.UNEXPECTED_ERROR; }
            catch { m_error = CommonLib.Error.UNEXPECTED_ERROR; }
        }
        
        /// <summary>
        /// Метод, инициализирующий получение прогресса закачки.
        /// </summary>
        /// <returns>Прогресс закачки.</returns>
        public int getProgress() { return m_progress; }

        /// <summary>
        /// Метод, инициализирующий паузу для закачки.
        /// </summary>
        public void suspend()
        {
            if (m_threadPool != null)
            {
                //вызов метода паузы закачки для пула потоков
                try 
                {
                    m_threadPool.suspendAll(); 
                }
                catch (SuspendException) { m_error = CommonLib.Error.SUSPENSION_ERROR; }
                catch { m_error = CommonLib.Error.SUSPENSION_ERROR; }
            }
        }

        /// <summary>
        /// Метод, инициализирующий возобновление закачки после паузы.
        /// </summary>
        public void resume()
        {
            if (m_threadPool != null)
            {
                //вызов метода возобновления закачки для пула потоков
                try 
                {
                    m_threadPool.resumeAll(); 
                }
                catch (ResumeException) { m_error = CommonLib.Error.RESUME_ERROR; }
                catch { m_error = CommonLib.Error.RESUME_ERROR; }
            }
        }

        /// <summary>
        /// Метод, инициализирующий остановку закачки.
        /// </summary>
        public void abort()
        {
            if (m_threadPool != null)
            {
                //вызов метода остановки закачки для пула потоков
                try 
                { 
                    m_threadPool.abortAll(); 
                }
                catch { m_error = CommonLib.Error.ABORT_ERROR; }
            }
        }

        /// <summary>
        /// Метод, возвращающий последнюю ошибку загрузчика.
        /// </summary>
        /// <returns>Ошибка.</returns>
        public Error getError()
        {
            //если в результатах работы закачки получено, что был потерян доступ к интернету - возвратить соответствующую ошибку
            if (m_threadPool.getState() == DownloaderState.INTERNET_CONNECTION_ERROR)
            { m_error = Error.INTERNET_CONNECTION_ERROR; }
            else if (m_threadPool.getState() == DownloaderState.UNEXPECTED_ERROR || m_threadPool.getState() == DownloaderState.CHUNK_DOWNLOAD_ERROR || m_threadPool.getState() == DownloaderState.CONNECTION_ERROR)
            { m_error = Error.UNEXPECTED_ERROR; }
            else if (m_threadPool.getState() == DownloaderState.OUTPUT_ERROR)
            { m_error = Error.HDD_SPACE_ERROR; }
            else if (m_threadPool.getState() == DownloaderState.DOWNLOAD_ERROR)
            { m_error = Error.INPUT_ARGUMENT_ERROR; }
            return m_error;
        }
        
        #endregion

        #region Реализация методов интерфейса IStateListener
        
        /// <summary>
        /// Метод, передающий сообщение о текущем прогрессе скачивания.
        /// </summary>
        /// <param name="progress">Прогресс скачивания.</param>
        public void progressChanged(int progress)
        {
            m_progress = progress;
        }

        /// <summary>
        /// Методо для сообщения источнику - файл был скачен!
        /// </summary>
        public void downloadFinished()
        { 
            //файл скачен!
            m_progress = -1;

            //информирование источника
            if(DownloadFinishedEventHandler != null)
            {
                DownloadFinishedEventHandler(m_qInfo.MediaUrl, null);
            }
        }

        #endregion
    }
}
