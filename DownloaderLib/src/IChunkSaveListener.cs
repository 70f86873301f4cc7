namespace DownloaderLib
{
    /// <summary>
    /// Интерфейс для получения оповещений о сохранении чанка.
    /// </summary>
    internal interface IChunkSaveListener
    {
        /// <summary>
        /// Метод для оповещения о том, что конкретный чанк был скачен и сохранен.
        /// </summary>
        /// <param name="chunkID">Индекс чанка.</param>
        void chunkSaved(string chunkID);
    }
}
