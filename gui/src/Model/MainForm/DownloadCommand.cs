/*
 * Parses a video link on a thread-pool thread and reports the result through the ParsingFinished
 * event. execute queues executeInThread and returns at once. That method calls tryParse up to
 * Common.TRY_PARSE times, and each call builds a new DownloadManager and Parser from the stored
 * credentials and waits for the parser to end. The last attempt is then checked: a parser error or
 * an empty quality list raises ParsingFinished with a message, and otherwise the event is raised
 * with the manager as sender.
 */
using System;
using System.Threading;

namespace gui.Model.MainForm
{
    class DownloadCommand : ICommand
    {
        #region Variables.

        private string _url;
        private string _proxy;
        private string _proxyLogin;
        private string _proxyPassword;
        private string _login;
        private string _password;
        private DownloadManager _manager;
        private ParsingRequestType _rType;
        /// <summary>
        /// Raised on a thread-pool thread, not the UI thread, so form handlers must marshal the
        /// call before they touch controls.
        /// </summary>
        public EventHandler ParsingFinished;

        #endregion

        #region Contstructor.

        public DownloadCommand(string url, string proxy, string proxyLogin, string proxyPassword, string login, string password)
        {
            this._url = url;
            this._proxy = proxy;
            this._proxyLogin = proxyLogin;
            this._proxyPassword = proxyPassword;
            this._login = login;
            this._password = password;
        }

        #endregion

        #region Properties.

        /// <summary>
        /// These setters change the values that the next execute uses, since every attempt copies
        /// them into a new parser.
        /// </summary>
        public string Url
        {
            set { this._url = value; }
        }
        public string Proxy
        {
            set { this._proxy = value; }
        }
        public string ProxyLogin
        {
            set { this._proxyLogin = value; }
        }
        public string ProxyPassword
        {
            set { this._proxyPassword = value; }
        }
        public string Login
        {
            set { this._login = value; }
        }
        public string Password
        {
            set { this._password = value; }
        }
        /// <summary>
        /// Passed back in the success event, so the caller can tell which request finished.
        /// </summary>
        public ParsingRequestType ParsingType
        {
            get { return this._rType; }
            set { this._rType = value; }
        }

        #endregion

        #region ICommand imlementation

        public object execute()
        {
            // The returned object carries no result; the outcome arrives only through
            // ParsingFinished.
            ThreadPool.QueueUserWorkItem(new WaitCallback(executeInThread));
            return new Object();
        }

        private void executeInThread(object state)
        {            
            try
            {
                int count;
                for (count = 0; count < Common.TRY_PARSE; count++)
                {
                    // An attempt ends the loop only when parsing succeeded and at least one
                    // quality was found; otherwise another attempt is made.
                    if (tryParse())
                    {
                        if (this._manager.LibParser.getMediaInfo() != null && this._manager.LibParser.getMediaInfo().QualityInfos != null &&
                            this._manager.LibParser.getMediaInfo().QualityInfos.Count > 0)
                        {
                            break;
                        }
                    }
                }

                // Only the last attempt is checked, because _manager is replaced on every try.
                if (this._manager.LibParser.getError() != CommonLib.Error.Success)
                {
                    throw new ParsingException("Inserted link error");
                }

                CommonLib.MediaInfo mInfo = this._manager.LibParser.getMediaInfo();
                if (mInfo != null && mInfo.QualityInfos != null && mInfo.QualityInfos.Count > 0)
                {
                    if (ParsingFinished != null)
                    {
                        ParsingFinished.Invoke(this._manager, new ParsingEventArgs(this._rType, string.Empty));
                    }
                }
                else
                {
                    throw new ParsingException("Video not found");
                }

            }
            catch (ParsingException ex)
            {
                if (ParsingFinished != null)
                {
                    // Failures always report ParsingRequestType.GENERAL and carry the exception
                    // message, e.g. "Video not found".
                    ParsingFinished.Invoke(null, new ParsingEventArgs(ParsingRequestType.GENERAL, ex.Message));
                }
            }
        }

        private bool tryParse()
        {
            try
            {
                this._manager = new DownloadManager();
                this._manager.LibParser = new ParserLib.Parser();
                this._manager.LibParser.setLogin(this._login);
                this._manager.LibParser.setPassword(this._password);
                this._manager.LibParser.setProxyAddress(this._proxy);
                this._manager.LibParser.setProxyLogin(this._proxyLogin);
                this._manager.LibParser.setProxyPassword(this._proxyPassword);
                this._manager.LibParser.parse(this._url);                

                // Polls every 100 ms until the parser reaches End, and this blocks the worker
                // thread while it waits.
                while (this._manager.LibParser.getParserState() != CommonLib.ParserState.End)
                {
                    Thread.Sleep(100);
                }

                if (this._manager.LibParser.getError() != CommonLib.Error.Success)
                {
                    return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion
    }
}
