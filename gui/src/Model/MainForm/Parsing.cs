/*
 * The types that DownloadCommand reports a parse with: the kind of request, the event data with
 * its message (empty on success), and the exception that carries a failure message.
 */
using System;

namespace gui.Model.MainForm
{
    enum ParsingRequestType
    {
        GENERAL
    }

    class ParsingEventArgs : EventArgs
    {
        public ParsingEventArgs(ParsingRequestType requestType, string message)
        {
            this.RequestType = requestType;
            this.Message = message;
        }

        public ParsingRequestType RequestType { get; private set; }
        public string Message { get; private set; }
    }

    class ParsingException : Exception
    {
        public ParsingException(string message) : base(message) { }
    }
}
