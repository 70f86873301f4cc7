namespace CommonLib
{
    /// <summary>
    /// Кусок файла с указанным идентификатором сохранен.
    /// </summary>
    public delegate void ChunkSavedHandler(string chunkID);

    /// <summary>
    /// Прогресс закачки изменился (в процентах).
    /// </summary>
    public delegate void ProgressChangedHandler(int progress);

    /// <summary>
    /// Закачка завершена.
    /// </summary>
    public delegate void DownloadFinishedHandler();
}
