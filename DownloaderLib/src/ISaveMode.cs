using CommonLib;

namespace DownloaderLib
{
    /// <summary>
    /// Интерфейс для сохранения чанка в файл одним из методов сохранения.
    /// </summary>
    internal interface ISaveMode
    {
        /// <summary>
        /// Ивент для оповещения о том, что конкретный чанк был сохранен.
        /// </summary>
        event ChunkSavedHandler ChunkSavedEvent;

        /// <summary>
        /// Метод для сохранения куска файла.
        /// </summary>
        /// <param name="chunk">Конкретный кусок файла.</param>
        void save(Chunk chunk);

        /// <summary>
        /// Получить и задать выбранный метод сохранения.
        /// </summary>
        SaveType SaveMode { get; set; }
        
        /// <summary>
        /// Получить и задать выходную директорию.
        /// </summary>
        string OutputLocation { get; set; }
    }
}
