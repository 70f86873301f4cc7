using System;
using System.Collections.Generic;
using System.Linq;
using CommonLib;
using System.Threading;
using System.Timers;

namespace DownloaderLib
{
    /// <summary>
    /// Класс, реализующий функционал пула потоков.
    /// </summary>
    internal class ThreadPoolExt : IChunkSaveListener
    {
        /// <summary>
        /// Чанк-мэп.
        /// </summary>
        private List<Chunk> m_chunkMap;
        
        /// <summary>
        /// Лист всех скачивающих кусок файла потоков.
        /// </summary>
        private List<System.Threading.Thread> m_threadList;
        
        /// <summary>
        /// Состояние загрузчика.
        /// </summary>
        private DownloaderState m_state;
        
        /// <summary>
        /// Таймер - для контроля застревания потоков.
        /// </summary>
        private System.Timers.Timer m_timer;

        /// <summary>
        /// Информация о куске файла для скачивания.
        /// </summary>
        private QualityInfo m_qInfo;
        
        /// <summary>
        /// Информация о прокси сервере.
        /// </summary>
        private ProxyInfo m_pInfo;

        /// <summary>
        /// Информация о cookies.
        /// </summary>
        private CookieInfo m_cInfo;

        /// <summary>
        /// Количество чанков.
        /// </summary>
        private int m_chunkCount;

        /// <summary>
        /// Количество завершивших свое выполнение потоков (загруженных и сохранивших чанков).
        /// </summary>
        private int m_chunkComplited;

        /// <summary>
        /// Количество перезапусков..
        /// </summary>
        private int m_restartCount;
                
        /// <summary>
        /// Путь к временной директории.
        /// </summary>
        private string m_tempPath;

        private ISaveMode m_saver;

        /// <summary>
        /// Загружено байт.
        /// </summary>
        private int m_downloadedBytes;

        object syncObject = new object();

        /// <summary>
        /// Ивент для контролирования процесса загрузки.
        /// </summary>
        public event ProgressChangedHandler ProgressChangedEvent;

        /// <summary>
        /// Ивент, вызываемый при завершении процесса закачки.
        /// </summary>
        public event DownloadFinishedHandler DownloadFinishedEvent;

        /// <summary>
        /// Стандартный конструктор.
        /// </summary>
        public ThreadPoolExt()
        {
        
        }

        /// <summary>
        /// Конструктоp с установкой чанк-мэпа.
        /// </summary>
        /// <param name="chunkMap">Чанк-мэп.</param>
        /// <param name="qInfo">Информация о скачиваемом куске файла.</param>
        /// <param name="pInfo">Информация о прокси-сервере.</param>
        /// <param name="cInfo">Информация о cookies.</param>
        public ThreadPoolExt(List<Chunk> chunkMap, QualityInfo qInfo, ProxyInfo pInfo, CookieInfo cInfo)
        {
            m_chunkMap = chunkMap;
            m_chunkCount = m_chunkMap.Count;

            m_qInfo = qInfo;
            m_pInfo = pInfo;
            m_cInfo = cInfo;
        }

        /// <summary>
        /// Метод запуска всего процесса закачки.
        /// </summary>
        public void start()
        {
            //создание файлового хранилища
            try
            {
                Checker.checkFreeDiskSpace(m_qInfo.OutputPath.Substring(0, 1), m_qInfo.FileSize);
            }
            catch (FreeDiskSpaceException) { m_state = DownloaderState.OUTPUT_ERROR; throw new FreeDiskSpaceException(); }
            catch { m_state = DownloaderState.UNEXPECTED_ERROR; throw new Exception(); }

            //при перезапуске временная директория остается прежней
            if (Constants.SAVE_TYPE == SaveType.MANY_FILES && m_tempPath == null)
            {
                try
                {
                    m_tempPath = ChunkFilesSaver.createTempPath();
                }
                catch (DirectoryCreationException) { m_state = DownloaderState.UNEXPECTED_ERROR; throw new DirectoryCreationException(); }
                catch { m_state = DownloaderState.UNEXPECTED_ERROR; throw new Exception(); }
            }

            //инициализация потоков
            try
            {
                initThreads();
            }
            catch(InputArgumentException) 
            { m_state = DownloaderState.DOWNLOAD_ERROR; throw new InputArgumentException(); }
            catch (ThreadInitializationException) 
            { m_state = DownloaderState.UNEXPECTED_ERROR; throw new ThreadInitializationException(); }
            catch { m_state = DownloaderState.UNEXPECTED_ERROR; throw new Exception(); }

            if (m_threadList == null || m_threadList.Count <= 0)
            { m_state = DownloaderState.UNEXPECTED_ERROR; throw new ThreadInitializationException(); }

            //запуск таймера
            try
            {
                restartTimer();
            }
            catch { m_state = DownloaderState.UNEXPECTED_ERROR; throw new TimerException(); }
            
            //запуск потоков
            m_state = DownloaderState.IN_PROCESS;
            foreach (System.Threading.Thread thread in m_threadList)
            {
                thread.Start();
            }
        }

        /// <summary>
        /// Задание чанк-мэпа.
        /// </summary>
        /// <param name="chunkMap">Чанк-мэп.</param>
        public void setChunkMap(List<Chunk> chunkMap){
            m_chunkMap = chunkMap;
            m_chunkCount = m_chunkMap.Count;
        }

        /// <summary>
        /// Задание информации о скачиваемом куске файла.
        /// </summary>
        /// <param name="qInfo">Информация о скачиваемом куске файла.</param>
        public void setQualityInfo(QualityInfo qInfo)
        {
            m_qInfo = qInfo;
        }

        /// <summary>
        /// Задание информации о прокси-сервере.
        /// </summary>
        /// <param name="pInfo">Информация о прокси-сервере.</param>
        public void setProxyInfo(ProxyInfo pInfo)
        {
            m_pInfo = pInfo;
        }

        /// <summary>
        /// Задание информации о cookies.
        /// </summary>
        /// <param name="cInfo">Информация о cookies.</param>
        public void setCookieInfo(CookieInfo cInfo)
        {
            m_cInfo = cInfo;
        }

        /// <summary>
        /// Метод приостановки всех потоков.
        /// </summary>
        public void suspendAll()
        {
            lock (this)
            {
                if (m_threadList != null)
                {
                    //останов всех работающих потоков в пуле
                    foreach (System.Threading.Thread thread in m_threadList)
                    {
                        if (thread != null && (thread.ThreadState & (ThreadState.Unstarted | ThreadState.Stopped | ThreadState.Suspended | ThreadState.SuspendRequested)) == 0)
                        {
                            try
                            {
                                thread.Suspend();
                            }
                            catch { throw new SuspendException(); }
                        }
                    }
                }

                //на время паузы таймер застревания не идет
                if (m_timer != null)
                {
                    m_timer.Stop();
                }
            }
        }

        /// <summary>
        /// Метод возобновления всех потоков.
        /// </summary>
        public void resumeAll()
        {
            lock (this)
            {
                if (m_threadList != null)
                {
                    //возобновление всех остановленных потоков в пуле
                    foreach (System.Threading.Thread thread in m_threadList)
                    {
                        if (thread != null && (thread.ThreadState & (ThreadState.Suspended | ThreadState.SuspendRequested)) != 0)
                        {
                            try
                            {
                                thread.Resume();
                            }
                            catch { throw new ResumeException(); }
                        }
                    }
                }

                if (m_timer != null)
                {
                    m_timer.Start();
                }
            }
        }

        /// <summary>
        /// Метод прерывания всех потоков.
        /// </summary>
        public void abortAll()         
        {
            lock (this)
            {
                if (m_threadList != null)
                {
                    //прерывание всех потоков загрузки в пуле
                    foreach (System.Threading.Thread thread in m_threadList.ToList())
                    {
                        if (thread != null)
                        {
                            try
                            {
                                m_threadList.Remove(thread);
                                thread.Abort();
                            }
                            catch { }
                        }
                    }
                }

                //таймер останавливается после потоков, чтобы прерванная закачка не перезапустилась
                if (m_timer != null)
                {
                    m_timer.Stop();
                    m_timer = null;
                }
            }
        }

        /// <summary>
        /// Перезапуск таймера.
        /// </summary>
        private void restartTimer()
        {
            if (m_timer != null)
            {
                m_timer.Stop();
                m_timer = null;
            }

            //создание таймера для отслеживания зависаний загрузок
            m_timer = new System.Timers.Timer();
            // установка ивента OnTimedEvent
            m_timer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimedEvent);
            // таймаут получен из конфигурационного файла
            m_timer.Interval = Constants.SILENT_INTERVAL;

            m_timer.Enabled = true;
            m_timer.Start();
        }

        /// <summary>
        /// Метод получения состояния загрузки.
        /// </summary>
        /// <returns>Состояние загрузки.</returns>
        public DownloaderState getState() { return m_state; }

        /// <summary>
        /// Метод безопасного прерывания всех потоков.
        /// </summary>
        private void safeAbortAll()
        {
        }

        #region Создание и запуск потоков

        /// <summary>
        /// Метод инициализации всех потоков.
        /// </summary>
        private void initThreads()
        {
            if (m_chunkMap == null || m_chunkMap.Count <= 0)
                throw new InputArgumentException();

            m_threadList = new List<Thread>();

            Thread thread = null;
            ThreadStart threadStart = null;

            //создание потока на каждый кусок файла, 
            //сразу же помещение этого потока в соответствующий чанку файла
            foreach (Chunk chunk in m_chunkMap)
            {
                if(threadStart == null)
                {
                    // Создание делегата
                    threadStart = new ThreadStart(delegate() { downloadOnThread(); });
                }

                thread = new Thread(threadStart);
                thread.IsBackground = true;
                thread.Name = chunk.ChunkID;

                //помещение потока в лист
                m_threadList.Add(thread);
            }
        }

        /// <summary>
        /// Метод, который передается на выполнение в поток.
        /// </summary>
        private void downloadOnThread()
        {
            //не сразу запускаем поток
            if (Constants.USE_THREAD_WAITING)
            {
                Thread.Sleep(Constants.THREAD_WAITING_TIMEOUT);
            }
            
            //загрузка куска файла
            //получение id chunk'а этого потока
            string currentId = Thread.CurrentThread.Name;

            //получение первого попавшегося куска из списка
            Chunk currentChunk = null;
            lock (syncObject)
            {
                foreach (Chunk chunk in m_chunkMap)
                {
                    if (chunk.ChunkID.Equals(currentId))
                    {
                        currentChunk = chunk;
                        break;
                    }
                }
            }

            if (currentChunk == null)
                return;

            DownloadMethod downloader = null;
            bool downloaded = false;

            //повторное скачивание, если файл не был скачен
            for (int i = 0; i < Constants.REDOWNLOAD_COUNT; i++)
            {
                 downloader = DownloadMethodFactory.createDownloadMethod(Constants.DOWNLOAD_METHOD_TYPE);
                 downloader.ProxyInfo = m_pInfo;
                 downloader.CookiesInfo = m_cInfo;
                 downloader.Url = m_qInfo.MediaUrl;
                 downloader.downloadContent(currentChunk, m_chunkCount);

                 downloaded = downloader.Downloaded && currentChunk.Buffer != null && currentChunk.Buffer.Length == (currentChunk.FinalPosition - currentChunk.StartPosition);
                 if (downloaded)
                    break;
            }

            // если не получилось скачать чанк целиком, то считаем загрузку неудачной
            if (!downloaded)
            {
                m_state = DownloaderState.CHUNK_DOWNLOAD_ERROR;
                return;
            }

            //сохранение куска файла
            try
            {
                m_saver = createSaver();
            }
            catch { return; }

            if (m_saver != null)
            {
                //получение события об окончании сохранения
                m_saver.ChunkSavedEvent += chunkSaved;

                try
                {
                    m_saver.save(currentChunk);
                }
                catch { m_state = DownloaderState.UNEXPECTED_ERROR; return; }
            }
        }

        /// <summary>
        /// Метод для создания объекта, проводящего сохранение чанка файла.
        /// </summary>
        /// <returns></returns>
        private ISaveMode createSaver()
        {
            if (Constants.SAVE_TYPE == SaveType.ONE_FILE)
            {
                return SaveModeFactory.createSaver(Constants.SAVE_TYPE, m_qInfo.OutputPath);
            }
            else if (Constants.SAVE_TYPE == SaveType.MANY_FILES)
            {
                return SaveModeFactory.createSaver(Constants.SAVE_TYPE, m_tempPath);
            }

            throw new SaverCreationException();
        }

        /// <summary>
        /// Событие окончания заданного времени.
        /// </summary>
        /// <param name="source">Источник.</param>
        /// <param name="e">Аргументы события.</param>
        private void OnTimedEvent(Object source, ElapsedEventArgs e)
        {
            if (m_timer != null)
            {
                m_timer.Stop();
                m_timer = null;
            }
            m_restartCount++;

            //из конфигурационного файла
            if (m_restartCount >= Constants.RESTART_COUNT)
            {
                m_state = DownloaderState.CONNECTION_ERROR;
                return;
            }
            
            //проверка соединения с интернетом
            try
            { 
                Checker.checkInternetConnection(); 
            }
            catch(InternetConnectionException) 
            { 
                m_state = DownloaderState.INTERNET_CONNECTION_ERROR; 
                return; 
            }
            catch 
            { 
                m_state = DownloaderState.UNEXPECTED_ERROR;
                return;
            }

            // если потоки еще существуют
            if (m_threadList != null && m_chunkMap != null)
            {
                //прерывание всех текущих потоков
                foreach (Thread thread in m_threadList.ToList())
                {
                    if (thread != null && thread.IsAlive)
                    {
                        try
                        {
                            thread.Abort();
                        }
                        catch { }
                    }
                }

                //очистка листа потоков
                m_threadList.Clear();

                //запуск потоков, скачивающих необходимые куски файла
                try 
                { 
                    start(); 
                }
                catch { return; }
            }
        }
        
        #endregion

        /// <summary>
        /// Метод для обработки сохранения отдельного чанка.
        /// </summary>
        /// <param name="chunkID">Индекс чанка.</param>
        public void chunkSaved(string chunkID)
        {
            lock (syncObject)
            {
                m_chunkComplited++;

                //отослать событие о прогрессе
                ProgressChangedEvent(100 * m_chunkComplited / m_chunkCount);

                //если это последний чанк - то вызов итогового события
                try
                {
                    if (m_chunkComplited == m_chunkCount)
                    {
                        if (m_timer != null)
                        {
                            m_timer.Stop();
                            m_timer = null;
                            m_state = DownloaderState.COMPLETED;
                        }

                        if(m_saver != null && m_saver is ChunkFilesSaver)
                        {
                            ChunkFilesSaver.combineChunks(m_tempPath, m_qInfo.OutputPath);
                        }

                        //отослать итоговое событие
                        DownloadFinishedEvent();
                    }
                    else
                    {
                        //если куски еще есть - перезапустить таймер
                        restartTimer();
                    }
                } catch (Exception e)
                {
                    Console.WriteLine(e.Message);
                    m_state = DownloaderState.UNEXPECTED_ERROR;
                }

                //теперь этот кусок нам не нужен больше - можно очистить из памяти
                foreach (Chunk chunk in m_chunkMap)
                {
                    if (chunk.ChunkID.Equals(chunkID))
                    {
                        m_chunkMap.Remove(chunk);
                        chunk.Dispose();
                        break;
                    }
                }

                //добить потоки
                foreach (Thread thread in m_threadList.ToList())
                {
                    if (thread != null && thread.IsAlive && thread.Name.Equals(chunkID))
                    {
                        try
                        {
                            m_threadList.Remove(thread);
                        }
                        catch { }
                    }
                }
             }

            GC.Collect();
        }
    }
}
