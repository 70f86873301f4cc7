using System;

namespace CommonLib
{
    // Исключения, которыми библиотеки сообщают о причине неудачи.
    public class InputArgumentException : Exception { }
    public class ElementNotFoundException : Exception { }
    public class DirectoryCreationException : Exception { }
    public class RequestCreationException : Exception { }
    public class ProxyCreationException : Exception { }
    public class FreeDiskSpaceException : Exception { }
    public class ThreadInitializationException : Exception { }
    public class TimerException : Exception { }
    public class SuspendException : Exception { }
    public class ResumeException : Exception { }
    public class SaverCreationException : Exception { }
    public class InternetConnectionException : Exception { }
}
