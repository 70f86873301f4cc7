using System;

namespace DownloaderLib
{
    /// <summary>
    /// Класс, представляющий кусок файла, называемый chunk.
    /// </summary>
    internal class Chunk : IDisposable
    {
        #region Поля

        /// <summary>
        /// Идентификатор части файла.
        /// </summary>
        private string m_chunkID;

        /// <summary>
        /// Начальная позиция в файле.
        /// </summary>
        private int m_startPosition;

        /// <summary>
        /// Конечная позиция в файле.
        /// </summary>
        private int m_finalPosition;

        /// <summary>
        /// Буфер, содержащий кусок файла.
        /// </summary>
        private byte[] m_buffer;

        /// <summary>
        /// Флаг, указывающий, сохранен ли кусок из буфера.
        /// </summary>
        private bool m_isSaved;

        #endregion

        #region Свойства

        /// <summary>
        /// Получение и задание идентификатора куска.
        /// </summary>
        public string ChunkID { get { return m_chunkID; } set { m_chunkID = value; } }

        /// <summary>
        /// Получение и задание начальной позиции куска в файле.
        /// </summary>
        public int StartPosition { get { return m_startPosition; } set { m_startPosition = value; } }

        /// <summary>
        /// Получение и задание конечной позиции куска в файле.
        /// </summary>
        public int FinalPosition { get { return m_finalPosition; } set { m_finalPosition = value; } }

        /// <summary>
        /// Получение и задание буфера, содержащего кусок файла.
        /// </summary>
        public byte[] Buffer { get { return m_buffer; } set { m_buffer = value; } }

        /// <summary>
        /// Получение и задание значения, означающего, сохранен ли кусок из буфера, или еще нет.
        /// </summary>
        public bool IsSaved { get { return m_isSaved; } set { m_isSaved = value; } }

        /// <summary>
        /// Очистка памяти.
        /// </summary>
        public void Dispose()
        {
            m_buffer = new byte[0];
        }
        #endregion
    }
}
