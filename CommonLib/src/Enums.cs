namespace CommonLib
{
    /// <summary>
    /// Ошибки, которыми заканчивается попытка закачки.
    /// </summary>
    public enum Error
    {
        Success,
        INPUT_ARGUMENT_ERROR,
        UNEXPECTED_ERROR,
        HDD_SPACE_ERROR,
        SUSPENSION_ERROR,
        RESUME_ERROR,
        ABORT_ERROR,
        INTERNET_CONNECTION_ERROR
    }

    /// <summary>
    /// Состояние пула потоков загрузчика.
    /// </summary>
    public enum DownloaderState
    {
        IN_PROCESS,
        COMPLETED,
        OUTPUT_ERROR,
        DOWNLOAD_ERROR,
        CHUNK_DOWNLOAD_ERROR,
        CONNECTION_ERROR,
        INTERNET_CONNECTION_ERROR,
        UNEXPECTED_ERROR
    }

    /// <summary>
    /// Тип загрузчика (протокол).
    /// </summary>
    public enum DownloaderType
    {
        HTTP
    }

    /// <summary>
    /// Метод загрузки куска файла.
    /// </summary>
    public enum DownloadMethodType
    {
        REQUEST,
        WEBCLIENT
    }

    /// <summary>
    /// Способ сохранения кусков: в один файл или во временные файлы.
    /// </summary>
    public enum SaveType
    {
        ONE_FILE,
        MANY_FILES
    }

    /// <summary>
    /// Состояние парсера страницы.
    /// </summary>
    public enum ParserState
    {
        Parsing,
        End
    }
}
