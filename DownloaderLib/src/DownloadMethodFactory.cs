/*
 * Turns a download method type into a new RequestMethod or WebClientMethod, creating a fresh
 * object on every call.
 */
namespace DownloaderLib
{
    /// <summary>
    /// Фабрика методов загрузки.
    /// </summary>
    internal class DownloadMethodFactory
    {
        /// <summary>
        /// Создание метода загрузки.
        /// </summary>
        /// <param name="type">Тип загружющика.</param>
        /// <returns>Метод загрузки.</returns>
        public static DownloadMethod createDownloadMethod(CommonLib.DownloadMethodType type)
        { 
            DownloadMethod downloader = null;

            switch (type)
            { 
                case CommonLib.DownloadMethodType.REQUEST:
                    downloader = new RequestMethod();
                    break;

                case CommonLib.DownloadMethodType.WEBCLIENT:
                    downloader = new WebClientMethod();
                    break;

                default: break;
            }

            // Any type other than REQUEST or WEBCLIENT goes through the default branch, so null is
            // returned and the caller gets no object to run downloadContent on.
            return downloader;
        }
    }
}
