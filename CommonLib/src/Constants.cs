namespace CommonLib
{
    /// <summary>
    /// Настройки закачки.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// Размер куска файла в байтах.
        /// </summary>
        public static int CHUNK_SIZE = 1048576;

        /// <summary>
        /// Наибольшее количество кусков (потоков) одной закачки.
        /// </summary>
        public static int MAX_CHUNK_COUNT = 10;

        /// <summary>
        /// Размер буфера чтения из потока ответа.
        /// </summary>
        public static int SIMPLE_PACKAGE_SIZE = 8192;

        /// <summary>
        /// Количество попыток скачать кусок.
        /// </summary>
        public static int REDOWNLOAD_COUNT = 3;

        /// <summary>
        /// Количество перезапусков застрявшей закачки.
        /// </summary>
        public static int RESTART_COUNT = 3;

        /// <summary>
        /// Время (мс) без сохраненных кусков, после которого закачка перезапускается.
        /// </summary>
        public static int SILENT_INTERVAL = 60000;

        /// <summary>
        /// Ждать ли перед запуском потока.
        /// </summary>
        public static bool USE_THREAD_WAITING = false;

        /// <summary>
        /// Время ожидания (мс) перед запуском потока.
        /// </summary>
        public static int THREAD_WAITING_TIMEOUT = 100;

        /// <summary>
        /// Способ сохранения кусков (сохранение в один файл не поддерживается).
        /// </summary>
        public static SaveType SAVE_TYPE = SaveType.MANY_FILES;

        /// <summary>
        /// Метод загрузки кусков.
        /// </summary>
        public static DownloadMethodType DOWNLOAD_METHOD_TYPE = DownloadMethodType.REQUEST;
    }
}
