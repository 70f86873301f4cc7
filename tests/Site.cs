/*
 * Starts a SiteStub on a free loopback port, and the tests search the log it writes. It snapshots
 * the three static Constants when constructed and restores them on Dispose, so each test can
 * change them freely.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using CommonLib;
using Xunit;

namespace tests
{
    /// <summary>
    /// A SiteStub on 127.0.0.1 serving a temp folder, with Constants put back afterwards.
    /// </summary>
    public class Site : IDisposable
    {
        /// <summary>
        /// A new GUID per Site keeps each test's files apart; served files go in its "site"
        /// subfolder.
        /// </summary>
        public readonly string Dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        public readonly StringWriter Log = new StringWriter();
        public readonly SiteStub.SiteStub Stub;
        public readonly int Port;

        /// <summary>
        /// Field initializers run before any constructor body, including that of a test class that
        /// builds a Site in its own field initializer, so these hold the values from before the
        /// test changed them.
        /// </summary>
        private readonly int _chunkSize = Constants.CHUNK_SIZE, _silentInterval = Constants.SILENT_INTERVAL;
        private readonly DownloadMethodType _method = Constants.DOWNLOAD_METHOD_TYPE;

        public Site()
        {
            // Mono's pool starts small and gives a host two connections: enough threads and connections for all chunks at once.
            System.Threading.ThreadPool.SetMinThreads(16, 16);
            ServicePointManager.DefaultConnectionLimit = 100;
            Directory.CreateDirectory(Path.Combine(Dir, "site"));
            // Binding to port 0 lets the system pick a free port; the listener is stopped again so
            // the stub can bind that port.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            Port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            Stub = new SiteStub.SiteStub(Path.Combine(Dir, "site"), Port) { Log = Log };
            Stub.Start();
        }

        public string Url(string name) { return string.Format("http://127.0.0.1:{0}/{1}", Port, name); }

        public byte[] AddFile(string name, int size)
        {
            byte[] data = new byte[size];
            // Seeding with the size makes the bytes repeatable for a given size; the caller gets
            // the same array to compare against.
            new Random(size).NextBytes(data);
            File.WriteAllBytes(Path.Combine(Dir, "site", name), data);
            return data;
        }

        public void AddPage(string name, string html)
        {
            File.WriteAllText(Path.Combine(Dir, "site", name), html);
        }

        public void Dispose()
        {
            Stub.Stop();
            Constants.CHUNK_SIZE = _chunkSize;
            Constants.SILENT_INTERVAL = _silentInterval;
            Constants.DOWNLOAD_METHOD_TYPE = _method;
            // Cleanup errors are ignored so that a leftover open file does not fail the test.
            try { Directory.Delete(Dir, true); } catch { }
        }
    }
}
