using CommonLib;

namespace DownloaderLib
{
    /// <summary>
    /// Фабрика методов сохранения чанка файла.
    /// </summary>
    internal static class SaveModeFactory
    {
        /// <summary>
        /// Создание метода сохранения.
        /// </summary>
        /// <param name="sType">Способ сохранения - в один общий файл или в разные временные файлы.</param>
        /// <param name="outputLocation">Выходная директория.</param>
        /// <returns>Объект, реалзующий метод сохранения.</returns>
        public static ISaveMode createSaver(SaveType sType, string outputLocation)
        {
            ISaveMode iSaveMode = null;

            switch(sType)
            {
                case SaveType.ONE_FILE:
                    iSaveMode = new OneFileSaver(outputLocation);
                    break;

                case SaveType.MANY_FILES:
                    iSaveMode = new ChunkFilesSaver(outputLocation);
                    break;

                default:
                    iSaveMode = null;
                    break;
            }

            return iSaveMode;
        }

    }
}
