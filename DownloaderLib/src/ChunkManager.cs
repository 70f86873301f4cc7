using System.Collections.Generic;
using CommonLib;

namespace DownloaderLib
{
    /// <summary>
    /// Менеджер кусков файлов.
    /// </summary>
    internal static class ChunkManager
    {
        #region Создание чанк-мэпа

        /// <summary>
        /// Создание чанк-мэпа из списка фрагментов и указанным размером файла.
        /// </summary>
        /// <param name="size">Размер скачиваемого файла.</param>
        /// <returns>Список фрагментов кусков файла (чанк-мэп).</returns>
        public static List<Chunk> createChunkMap(int size)
        {
            if(size <= 0)
            {
                throw new InputArgumentException();
            }
            List<Chunk> chunkmap = new List<Chunk>();

            Chunk chunk = null;
            
            int i = 0;

            int chunkSize = Constants.CHUNK_SIZE;
            if (size > chunkSize * Constants.MAX_CHUNK_COUNT)
            {
                chunkSize = size / Constants.MAX_CHUNK_COUNT;
            }

            //вычисление количества и позиций chunk'ов
            do
            {
                chunk = new Chunk();
                chunk.ChunkID = i.ToString();
                chunk.StartPosition = i * chunkSize;
                if (((i + 1) * chunkSize) <= size)
                {
                    chunk.FinalPosition = ((i + 1) * chunkSize);
                }
                else
                {
                    chunk.FinalPosition = size;
                }
                i++;
                chunkmap.Add(chunk);
            } while ((i * chunkSize) < size);

            return chunkmap;
        }
        
        #endregion
    }
}
