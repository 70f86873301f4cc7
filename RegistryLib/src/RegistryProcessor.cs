using Microsoft.Win32;

namespace RegistryLib
{
    /// <summary>
    /// Результат работы с реестром.
    /// </summary>
    public static class State
    {
        public enum ErrorCode
        {
            Success,
            KeyNotFound,
            ValueNotFound
        }
    }

    /// <summary>
    /// Чтение значений из реестра.
    /// </summary>
    public static class RegistryProcessor
    {
        /// <summary>
        /// Разделы реестра.
        /// </summary>
        public enum RegistryParts
        {
            /// <summary>
            /// HKEY_CURRENT_USER.
            /// </summary>
            HKLM_CURRENT_USER
        }

        /// <summary>
        /// Чтение строкового значения.
        /// </summary>
        /// <param name="path">Путь к ключу внутри раздела.</param>
        /// <param name="name">Имя значения.</param>
        /// <param name="value">Прочитанное значение.</param>
        /// <param name="part">Раздел реестра.</param>
        /// <returns>Success, или KeyNotFound / ValueNotFound.</returns>
        public static State.ErrorCode getFromRegistry(string path, string name, ref string value, RegistryParts part)
        {
            //HKLM_CURRENT_USER - единственный раздел
            using (RegistryKey key = Registry.CurrentUser.OpenSubKey(path))
            {
                if (key == null) return State.ErrorCode.KeyNotFound;

                object data = key.GetValue(name);
                if (data == null) return State.ErrorCode.ValueNotFound;

                value = data.ToString();
                return State.ErrorCode.Success;
            }
        }
    }
}
