using System.IO;
using System.Net.NetworkInformation;

namespace CommonLib
{
    /// <summary>
    /// Проверки условий закачки.
    /// </summary>
    public static class Checker
    {
        /// <summary>
        /// Проверка свободного места на диске.
        /// </summary>
        /// <param name="drive">Диск (буква диска или "/").</param>
        /// <param name="size">Нужный размер в байтах.</param>
        public static void checkFreeDiskSpace(string drive, long size)
        {
            if (new DriveInfo(drive).AvailableFreeSpace < size)
                throw new FreeDiskSpaceException();
        }

        /// <summary>
        /// Проверка подключения к сети.
        /// </summary>
        public static void checkInternetConnection()
        {
            if (!NetworkInterface.GetIsNetworkAvailable())
                throw new InternetConnectionException();
        }
    }
}
