using System;
using System.Collections.Generic;
using System.IO;
using CommonLib;

namespace DownloaderLib
{
    /// <summary>
    /// Класс для сохранения фрагмента файла 
    /// из буфера в промежуточный временный файл (при конкурентном скачивании).
    /// </summary>
    internal class ChunkFilesSaver : ISaveMode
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
        SaveType m_saveType = SaveType.MANY_FILES;

        /// <summary>
        /// Конструктор конкретного метода сохранения в несколько файлов.
        /// </summary>
        /// <param name="outputLocation">Output-директория.</param>
        public ChunkFilesSaver(string outputLocation)
        {
            m_outputLocation = outputLocation;
        }

        /// <summary>
        /// Метод сохранения в несколько файлов.
        /// </summary>
        /// <param name="chunk">Кусок файла, представленный в виде класса Chunk.</param>
        public void save(Chunk chunk)
        {
            using (FileStream fs = new FileStream(string.Format("{0}\\{1}.temp", m_outputLocation, chunk.ChunkID), FileMode.CreateNew))
            {
                fs.Write(chunk.Buffer, 0, chunk.Buffer.Length);
            }
            ChunkSavedEvent(chunk.ChunkID);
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

        /// <summary>
        /// Метод, производящий конкатенацию временных файлов в итоговый. Вызывается в конце закачки.
        /// </summary>
        /// <param name="tempDir">Директория, в которой хранятся временные файлы.</param>
        /// <param name="outputPath">Путь итогового файла.</param>
        public static void combineChunks(string tempDir, string outputPath)
        {
            if (String.IsNullOrEmpty(tempDir) || String.IsNullOrEmpty(outputPath))
                throw new InputArgumentException();
            if (!Directory.Exists(tempDir))
                throw new ElementNotFoundException();

            DirectoryInfo dirInfo = new DirectoryInfo(tempDir);
            FileInfo[] files = dirInfo.GetFiles("*.temp");

            List<String> fileNames = new List<string>();

            for (int i = 0; i < files.Length; i++)
            {
                for (int j = 0; j < files.Length; j++)
                {
                    if (files[j].Name.Equals(i.ToString() + ".temp"))
                    {
                        fileNames.Add(files[j].Name);
                        break;
                    }
                }
            }

            if (!Directory.Exists(Path.GetDirectoryName(outputPath)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(outputPath));
            }

            if (File.Exists(outputPath))
            {
                File.Delete(outputPath);
            }

            using (FileStream fs = new FileStream(outputPath, FileMode.Create, System.IO.FileAccess.Write, FileShare.Write))
            {
                foreach (String name in fileNames)
                {
                    byte[] bts = System.IO.File.ReadAllBytes(string.Format("{0}\\{1}", tempDir, name));
                    fs.Write(bts, 0, bts.Length);
                }
            }

            GC.Collect();
        }

        /// <summary>
        /// Метод создания временной директории, куда будут складываться временные файлы.
        /// </summary>
        /// <returns>Путь к временной директории.</returns>
        public static string createTempPath()
        {
            String tempPath = string.Format("{0}\\{1}", Path.GetTempPath(), Guid.NewGuid().ToString());

            try
            {
                if (!Directory.Exists(tempPath))
                {
                    Directory.CreateDirectory(tempPath);
                }
            }
            catch { throw new DirectoryCreationException(); }

            return tempPath;
        }
    }
}
