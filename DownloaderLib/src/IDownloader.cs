namespace DownloaderLib
{
    /// <summary>
    /// Интерфейс загрузчика файлов.
    /// Данный класс должны реализовывать все загрузчики,
    /// работающие по определенному протоколу.
    /// </summary>
    public interface IDownloader
    {
        /// <summary>
        /// Инициализация закачки.
        /// </summary>
        void download();

        /// <summary>
        /// Получить прогресс закачки.
        /// </summary>
        /// <returns>Прогресс закачки в процентах.</returns>
        int getProgress();
        
        /// <summary>
        /// Поставить на паузу закачку.
        /// </summary>
        void suspend();

        /// <summary>
        /// Возобновить закачку после паузы.
        /// </summary>
        void resume();

        /// <summary>
        /// Остановить закачку.
        /// </summary>
        void abort();

        /// <summary>
        /// Возвращает описание ошибки, по которой закончилась попытка закачки.
        /// Значение не равное NO_ERROR.
        /// </summary>
        /// <returns>Сообщение об ошибке.</returns>
        CommonLib.Error getError();
    }
}
