using CommonLib;

namespace DownloaderLib
{
    /// <summary>
    /// Фабрика закачщиков, в частности, для HTTP-закачки.
    /// </summary>
    public static class DownloaderFactory
    {
        /// <summary>
        /// Метод для создания объекта класса HTTP-загрузчика.
        /// </summary>
        /// <param name="dType">Тип загрузчика.</param>
        /// <returns>Загрузчик.</returns>
        public static IDownloader createDownloader(DownloaderType dType)
        {
            IDownloader downloader = null;

            switch (dType)
            { 
                case DownloaderType.HTTP:
                    downloader = new HTTPDownloader();
                    break;
                default: break;
            }

            return downloader;
        }
    }
}
