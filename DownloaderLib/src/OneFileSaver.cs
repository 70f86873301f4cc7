using System;
using CommonLib;

namespace DownloaderLib
{
    /// <summary>
    /// Класс для сохранения фрагмента файла 
    /// из буфера в итоговый файл (при последовательном скачивании).
    /// </summary>
    internal class OneFileSaver : ISaveMode
    {
        /// <summary>
        /// Ивент для информирования системы о 
        /// сохранении чанка файла и то, что его можно считать сохраненным.
        /// </summary>
        public event ChunkSavedHandler ChunkSavedEvent;

        /// <summary>
        /// Output-директория.
        /// </summary>
        string m_outputLocation;

        /// <summary>
        /// Выбранный метод сохранения.
        /// </summary>
        SaveType m_saveType = SaveType.ONE_FILE;

        /// <summary>
        /// Конструктор конкретного метода сохранения в один файл.
        /// </summary>
        /// <param name="outputLocation">Output-директория.</param>
        public OneFileSaver(string outputLocation)
        {
            m_outputLocation = outputLocation;
        }

        /// <summary>
        /// Метод сохранения в один файл (не поддерживается).
        /// </summary>
        /// <param name="chunk">Кусок файла, представленный в виде класса Chunk.</param>
        public void save(Chunk chunk)
        { 
            throw new NotSupportedException(); 
        }

        #region Получение и задание свойств

        /// <summary>
        /// Получает и задает выбранный метод сохранения.
        /// </summary>
        public SaveType SaveMode { get { return m_saveType; } set { m_saveType = value; } }

        /// <summary>
        /// Получает и задает выходную директорию.
        /// </summary>
        public string OutputLocation { get { return m_outputLocation; } set { m_outputLocation = value; } }
        #endregion
    }
}
