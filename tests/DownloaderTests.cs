/*
 * Runs the HTTP downloader end to end against a local Site and checks its progress, errors, output
 * file and requests. Each test sets the static Constants it needs, such as chunk size, download
 * method and silent interval, then calls Start and either polls getProgress and getError or waits
 * on the finished event. The constructor fixes a 300000-byte file, a throttled serving rate and an
 * output path outside the served folder. Site.Dispose restores the Constants, so one test's
 * settings do not reach the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using CommonLib;
using DownloaderLib;
using Xunit;

namespace tests
{
    public class DownloaderTests : IDisposable
    {
        /// <summary>
        /// With 65536-byte chunks this is 4 × 65536 = 262144 bytes in whole chunks plus a last
        /// chunk of 300000 − 262144 = 37856 bytes.
        /// </summary>
        private const int Size = 300000;
        private readonly Site _site = new Site();
        private readonly byte[] _data;
        /// <summary>
        /// The only thing that sets this is the finish handler hooked in Start, and being a
        /// manual-reset event it stays set; WaitOne(0) therefore tells whether the download ever
        /// reported finishing.
        /// </summary>
        private readonly ManualResetEvent _finished = new ManualResetEvent(false);
        private readonly string _output;

        public DownloaderTests()
        {
            // 64 KiB chunks: four whole ones and a shorter last one, which ends first; about 0.3 s each.
            Constants.CHUNK_SIZE = 65536;
            _site.Stub.Rate = 200000;
            // The returned bytes are exactly what was written to the served folder, so tests
            // compare the output file against them.
            _data = _site.AddFile("a.bin", Size);
            // The output goes to an "out" folder next to the served "site" folder, so a finished
            // download never overwrites the file being served.
            _output = Path.Combine(_site.Dir, "out", "a.bin");
        }

        public void Dispose() { _site.Dispose(); }

        /// <summary>
        /// The finish handler is attached before download() so a fast finish cannot slip past the
        /// event; size defaults to the real file length but can be set larger to make the server's
        /// response come up short.
        /// </summary>
        private HTTPDownloader Start(string url, ProxyInfo proxy = null, CookieInfo cookies = null, int size = Size)
        {
            HTTPDownloader downloader = (HTTPDownloader)DownloaderFactory.createDownloader(DownloaderType.HTTP);
            downloader.DownloadFinishedEventHandler += (s, e) => _finished.Set();
            downloader.setQualityInfo(new QualityInfo { MediaUrl = url, FileSize = size, OutputPath = _output });
            downloader.setProxyInfo(proxy);
            downloader.setCookieInfo(cookies);
            downloader.download();
            return downloader;
        }

        [Theory]
        [InlineData(DownloadMethodType.REQUEST)]
        [InlineData(DownloadMethodType.WEBCLIENT)]
        public void DownloadsInParallelChunks(DownloadMethodType method)
        {
            Constants.DOWNLOAD_METHOD_TYPE = method;
            HTTPDownloader downloader = Start(_site.Url("a.bin"));
            HashSet<int> seen = new HashSet<int>();
            // Polls up to 1000 times with 10 ms waits, about 10 s, recording every progress value
            // seen until the finished event fires.
            for (int i = 0; i < 1000 && !_finished.WaitOne(10); i++) seen.Add(downloader.getProgress());

            Assert.Contains(seen, p => p > 0 && p < 100);
            // The test expects -1 from getProgress once the download has finished, not 100.
            Assert.Equal(-1, downloader.getProgress());
            Assert.Equal(Error.Success, downloader.getError());
            Assert.Equal(_data, File.ReadAllBytes(_output));
            // The last chunk starts at 4 × 65536 = 262144 and is asked for as an open range with
            // no end byte.
            Assert.Contains("Range=bytes=262144-", _site.Log.ToString());
        }

        private static Error ErrorOnceFailed(HTTPDownloader downloader)
        {
            // Polls up to 200 times at 50 ms, about 10 s, while the error is still Success; if
            // time runs out it returns Success and the caller's assert fails.
            for (int i = 0; i < 200 && downloader.getError() == Error.Success; i++) Thread.Sleep(50);
            return downloader.getError();
        }

        [Theory]
        [InlineData(DownloadMethodType.REQUEST)]
        [InlineData(DownloadMethodType.WEBCLIENT)]
        public void ChunkCutShortIsNotSavedAndIsAnError(DownloadMethodType method)
        {
            // The site's file is 10000 bytes short of the size asked for: the last chunk's response ends early.
            Constants.DOWNLOAD_METHOD_TYPE = method;
            // A rate of 0 lifts the throttling, the same setting the stall test uses to let the
            // site speed up, so the short response arrives at once.
            _site.Stub.Rate = 0;
            // Asking for 310000 bytes makes the last chunk 310000 − 262144 = 47856 bytes, but the
            // server only has 37856 to send.
            HTTPDownloader downloader = Start(_site.Url("a.bin"), size: Size + 10000);

            Assert.Equal(Error.UNEXPECTED_ERROR, ErrorOnceFailed(downloader));
            Assert.False(_finished.WaitOne(0));
            Assert.False(File.Exists(_output));
            // Abort stops whatever work is still running so it does not outlive the test's Site.
            downloader.abort();
        }

        [Fact]
        public void StallPastTheLastRestartIsAnError()
        {
            // No chunk arrives within the interval: the download restarts until it gives up.
            Constants.SILENT_INTERVAL = 300;
            // At 1/200 of the constructor's rate, a 65536-byte chunk that took about 0.3 s now
            // takes about a minute, far beyond the 300 ms interval.
            _site.Stub.Rate = 1000;
            HTTPDownloader downloader = Start(_site.Url("a.bin"));

            Assert.Equal(Error.UNEXPECTED_ERROR, ErrorOnceFailed(downloader));
            downloader.abort();
        }

        [Fact]
        public void OutputThatCannotBeWrittenIsAnError()
        {
            // The output's folder is a file: the saved chunks can't be joined there.
            File.WriteAllText(Path.GetDirectoryName(_output), "");
            HTTPDownloader downloader = Start(_site.Url("a.bin"));

            Assert.Equal(Error.UNEXPECTED_ERROR, ErrorOnceFailed(downloader));
            Assert.False(_finished.WaitOne(0));
        }

        [Fact]
        public void PauseHoldsPastTheSilentIntervalAndResumeFinishes()
        {
            // The 3000 ms wait below is twice this interval, so a stall restart would have had
            // time to fire if a pause did not hold it off.
            Constants.SILENT_INTERVAL = 1500;
            // Uses the constructor's rate, so the chunks download normally and only joining them
            // into the output can fail.
            HTTPDownloader downloader = Start(_site.Url("a.bin"));
            // The short sleep lets the chunks get underway before the download is suspended.
            Thread.Sleep(100);
            downloader.suspend();
            int progress = downloader.getProgress();

            Assert.False(_finished.WaitOne(3000));
            Assert.Equal(progress, downloader.getProgress());
            Assert.False(File.Exists(_output));

            downloader.resume();
            Assert.True(_finished.WaitOne(10000));
            Assert.Equal(_data, File.ReadAllBytes(_output));
        }

        [Fact]
        public void AbortStopsForGood()
        {
            // The 3000 ms wait below is three times this interval, long enough for any restart to
            // have fired after the abort.
            Constants.SILENT_INTERVAL = 1000;
            HTTPDownloader downloader = Start(_site.Url("a.bin"));
            Thread.Sleep(100);
            downloader.abort();

            Assert.False(_finished.WaitOne(3000));
            Assert.False(File.Exists(_output));
            // Progress is not -1, the value getProgress gives once a download has finished.
            Assert.NotEqual(-1, downloader.getProgress());
        }

        [Fact]
        public void StallRestartKeepsTheChunksSavedBefore()
        {
            // Two chunks: the one-byte last chunk is saved at once, the first stalls past the interval.
            Constants.SILENT_INTERVAL = 1000;
            // At 1/20 of the constructor's rate the 65536-byte first chunk needs several seconds,
            // well past the 1000 ms interval, while the one-byte chunk ends almost at once.
            _site.Stub.Rate = 10000;
            // 65537 is one whole 65536-byte chunk plus a one-byte last chunk.
            byte[] data = _site.AddFile("b.bin", 65537);
            HTTPDownloader downloader = Start(_site.Url("b.bin"), size: 65537);

            // Once the last chunk is saved, the restart asks for the first chunk again; then the site speeds up.
            Func<int> firstChunkRequests = () => _site.Log.ToString().Split('\n').Count(l => l.Contains("Range= "));
            // Waits up to 5 s for progress 50, which with two chunks means one of them is saved.
            for (int i = 0; i < 100 && downloader.getProgress() != 50; i++) Thread.Sleep(50);
            int before = firstChunkRequests();
            // Waits up to 5 s for the count to grow, which shows the restart asked for the first
            // chunk again.
            for (int i = 0; i < 100 && firstChunkRequests() == before; i++) Thread.Sleep(50);
            _site.Stub.Rate = 0;

            Assert.True(_finished.WaitOne(10000));
            Assert.Equal(data, File.ReadAllBytes(_output));
        }

        [Fact]
        public void DownloadsThroughProxyWithLoginAndSendsCookies()
        {
            Constants.DOWNLOAD_METHOD_TYPE = DownloadMethodType.WEBCLIENT;
            // The stub accepts a request through the proxy only with this login, which matches the
            // ProxyLogin and ProxyPassword below.
            _site.Stub.ProxyLogin = "user:secret";
            CookieContainer cookies = new CookieContainer();
            cookies.Add(new Cookie("session", "42", "/", "video.test"));
            // The host in this URL is not the Site's own, so the file can only be fetched through
            // the proxy at the Site's root URL.
            Start("http://video.test/a.bin",
                new ProxyInfo { ProxyUrl = _site.Url(""), ProxyLogin = "user", ProxyPassword = "secret" },
                new CookieInfo { Cookies = cookies });

            Assert.True(_finished.WaitOne(10000));
            Assert.Equal(_data, File.ReadAllBytes(_output));
            string[] served = _site.Log.ToString().Split('\n').Where(l => l.Contains("User=user")).ToArray();
            // Five logged requests match the five chunks, and each one must carry both the proxy
            // user and the cookie.
            Assert.Equal(5, served.Length);
            Assert.All(served, l => Assert.Contains("Cookie=session=42", l));
        }

        [Fact]
        public void InputAndDiskSpaceErrors()
        {
            IDownloader noQuality = DownloaderFactory.createDownloader(DownloaderType.HTTP);
            noQuality.download();
            // With no quality info set, download() is expected to report INPUT_ARGUMENT_ERROR.
            Assert.Equal(Error.INPUT_ARGUMENT_ERROR, noQuality.getError());

            IDownloader empty = DownloaderFactory.createDownloader(DownloaderType.HTTP);
            ((HTTPDownloader)empty).setQualityInfo(new QualityInfo { MediaUrl = _site.Url("a.bin"), FileSize = 0, OutputPath = _output });
            empty.download();
            Assert.Equal(Error.INPUT_ARGUMENT_ERROR, empty.getError());

            // FileSize is an int, and no disk here has less than 2 GiB free: the check itself is asked.
            Assert.Throws<FreeDiskSpaceException>(() => Checker.checkFreeDiskSpace(_output.Substring(0, 1), long.MaxValue));
            // A request for 300000 bytes must pass without an exception.
            Checker.checkFreeDiskSpace(_output.Substring(0, 1), Size);
        }
    }
}
