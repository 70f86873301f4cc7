namespace DownloaderLib
{
    /// <summary>
    /// Интерфейс для передачи сообщений о завершении скачивания.
    /// </summary>
    internal interface IStateListener
    {
        /// <summary>
        /// Метод, передающий сообщение о текущем прогрессе скачивания.
        /// </summary>
        /// <param name="progress">Прогресс скачивания.</param>
        void progressChanged(int progress);

        /// <summary>
        /// Методо для сообщения источнику - файл был скачен!
        /// </summary>
        void downloadFinished();
    }
}
