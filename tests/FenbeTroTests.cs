/*
 * xUnit tests of the FenbeTroCLR helpers. They cover ini and vdf parsing, text formatting,
 * logging, error handling, hex and CRC32, HTTP downloads, stream copying, the download window and
 * list sorting. Network tests talk over loopback to HttpTestServer or to a bare TcpListener. That
 * listener either accepts and never answers, or is stopped so connections are refused. Events may
 * come from other threads, so tests wait on reset or countdown events with timeouts and count with
 * Interlocked. ErrorHandler's mode is global, so its test restores the default afterwards.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using FenbeTro.CLR;
using Xunit;

namespace Tests
{
    public class FenbeTroTests
    {
        /// <summary>
        /// GetTempFileName creates an empty, uniquely named file, which the text then overwrites.
        /// These files are left behind.
        /// </summary>
        static string TempFile(string text)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void IniFileReadsSectionsAndKeys()
        {
            // top=1 comes before any section and lands in Global. folder keeps the space before
            // ';' but not the one after '='. url splits at its first '=' only.
            IniFile ini = new IniFile(TempFile("top=1\n[Maps]\nfolder = C:\\csgo ;comment\nurl=a=b\n"));
            Assert.Equal("1", ini["Global"]["top"]);
            Assert.Equal("C:\\csgo ", ini["Maps"]["folder"]);
            Assert.Equal("a=b", ini["Maps"]["url"]);
        }

        [Fact]
        public void IniFileRejectsAnEmptyKeyAndAMissingFile()
        {
            // Assert.Throws needs exactly Exception here, and the parse message sits on its
            // InnerException. A missing file instead throws FileNotFoundException directly.
            Exception e = Assert.Throws<Exception>(() => new IniFile(TempFile("[a]\n = 1\n")));
            Assert.Contains("Zero Length Key", e.InnerException.Message);
            Assert.Throws<FileNotFoundException>(() => new IniFile("/nonexistent/x.ini"));
        }

        [Fact]
        public void VdfKeyLoadsNestedKeys()
        {
            VdfKey key = new VdfKey();
            // The '//' inside the quoted URL is kept, while those after a value and after the key
            // sub are comments. The nested block is reached through Keys.
            key.load(TempFile("\"root\"\n{\n  \"name\" \"value\"\n  \"url\" \"http://maps.example/a\" // c\n  \"sub\" // c\n  {\n    \"x\" \"1\"\n  }\n}\n"));
            Assert.Equal("value", key.Keys["root"]["name"]);
            Assert.Equal("http://maps.example/a", key.Keys["root"]["url"]);
            Assert.Equal("1", key.Keys["root"].Keys["sub"]["x"]);
        }

        [Fact]
        public void StrUtilWritesSizesAndTimes()
        {
            // 1536 bytes give 1 KB, so the default unit is KB and the fraction is dropped; 1048576
            // stays 1024 KB.
            Assert.Equal("1 KB", StrUtil.sizeToText(1536));
            Assert.Equal("1024 KB", StrUtil.sizeToText(1048576));
            Assert.Equal("0 KB", StrUtil.sizeToText(0, StrUtil.ByteSize.KByte));
            // 3605 seconds keep the zero minutes in the middle, while 86401, one second over a
            // day, gives an empty string.
            Assert.Equal("1 hours and 0 minutes and 5 seconds", StrUtil.etaToText(3605));
            Assert.Equal("", StrUtil.etaToText(86401));
            // 65 seconds leave out the empty days and hours, but timeToText lists days when there
            // are any.
            Assert.Equal("1 minutes and 5 seconds", StrUtil.timeToText(TimeSpan.FromSeconds(65)));
            Assert.Equal("2 days and 1 hours and 2 minutes and 5 seconds", StrUtil.timeToText(new TimeSpan(2, 1, 2, 5)));
        }

        [Fact]
        public void LogAppendsTimestampedLines()
        {
            // A fresh GUID name means the file starts empty, so exactly three lines are expected.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".log");
            Log log = new Log(path);
            log.write("first");
            log.writeEmptyLine();
            log.write("second");
            string[] lines = File.ReadAllLines(path);
            Assert.Equal(3, lines.Length);
            Assert.EndsWith(" > first", lines[0]);
            // writeEmptyLine writes a line with no time stamp and no ' > '.
            Assert.Equal("", lines[1]);
            Assert.EndsWith(" > second", lines[2]);
        }

        [Fact]
        public void ErrorHandlerThrowsOrLogsAsSet()
        {
            Exception error = new InvalidOperationException("broken");
            try
            {
                ErrorHandler.setErrorHandling(ErrorHandler.ErrorHandlingType.Throw, false);
                // Throw mode rethrows the very instance passed in, which Assert.Same checks.
                Assert.Same(error, Assert.Throws<InvalidOperationException>(() => ErrorHandler.handleError("a.cpp", 7, "A::b()", error)));

                string log = Application.UserAppDataPath + @"\Exceptions.log";
                // The log is deleted first so it can only exist if the silenced call below writes
                // it.
                File.Delete(log);
                ErrorHandler.setErrorHandling(ErrorHandler.ErrorHandlingType.Silence, true);
                ErrorHandler.handleError("a.cpp", 7, "A::b()", error);
                Assert.EndsWith("Exception in file a.cpp:7 ==> A::b() ==> broken", File.ReadAllText(log).TrimEnd());
            }
            finally
            {
                // The mode is static and shared with later tests, so it is reset to DisplayMessage
                // even when an assert fails.
                ErrorHandler.setErrorHandling(ErrorHandler.ErrorHandlingType.DisplayMessage, false);
            }
        }

        [Fact]
        public void SimpleCryptHexRoundTrips()
        {
            // ToHex writes lower case, while deHex accepts mixed case.
            Assert.Equal("0aff10", SimpleCrypt.ToHex(new byte[] { 0x0A, 0xFF, 0x10 }));
            Assert.Equal(new byte[] { 0x0A, 0xFF, 0x10 }, SimpleCrypt.deHex("0AfF10"));
        }

        [Fact]
        public void CRC32IsTheZipChecksumOfTheFile()
        {
            // 0xCBF43926 is the standard CRC-32 check value of the nine ASCII digits 1 to 9.
            Assert.Equal(0xCBF43926UL, CRC32.calculate(TempFile("123456789")));
        }

        [Fact]
        public void SimpleHTTPDownloadsIntoAStream()
        {
            using (HttpTestServer server = new HttpTestServer())
            {
                server.Files["/folder/file.txt"] = Encoding.ASCII.GetBytes("hello map");
                SimpleHTTP http = new SimpleHTTP();
                http.Address = "127.0.0.1";
                http.Port = server.Port;
                MemoryStream stream = new MemoryStream();
                // The folder and name are joined into /folder/file.txt, the key under which the
                // server holds the bytes.
                http.downloadFile("/folder/", "file.txt", stream);
                Assert.Equal("hello map", Encoding.ASCII.GetString(stream.ToArray()));
                // A path the server does not hold fails with WebException.
                Assert.Throws<WebException>(() => http.downloadFile("/folder/", "missing.txt", new MemoryStream()));
            }
        }

        [Fact]
        public void AsyncStreamCopyCopiesAndCompletes()
        {
            byte[] data = new byte[10000];
            // Seeded so the data is the same on every run.
            new Random(1).NextBytes(data);
            MemoryStream to = new MemoryStream();
            AsyncStreamCopy copy = new AsyncStreamCopy(new MemoryStream(data), to, (ulong)data.Length);
            ManualResetEvent done = new ManualResetEvent(false);
            // The handler is attached before start so a quick copy can't complete unseen. The
            // WaitOne timeout keeps the test from hanging.
            copy.CopyComplete += (s, e) => done.Set();
            copy.start();
            Assert.True(done.WaitOne(10000));
            Assert.Equal(data, to.ToArray());
            // Progress is an unsigned percentage and reads 100 once all 10000 bytes are copied.
            Assert.Equal(100u, copy.Progress);
            Assert.True(copy.Done);
        }

        class FlushFailingStream : MemoryStream
        {
            /// <summary>
            /// Lets every write succeed and fails only at the flush.
            /// </summary>
            public override void Flush() { throw new IOException("disk full"); }
        }

        [Fact]
        public void AsyncStreamCopyReportsAFailedFlushAsAnError()
        {
            AsyncStreamCopy copy = new AsyncStreamCopy(new MemoryStream(new byte[100]), new FlushFailingStream(), 100);
            copy.CloseToStreamOnComplete = true;
            bool completed = false;
            ManualResetEvent failed = new ManualResetEvent(false);
            copy.CopyComplete += (s, e) => completed = true;
            copy.Error += (s, e) => failed.Set();
            copy.start();
            Assert.True(failed.WaitOne(10000));
            // The failure's message becomes LastError, and CopyComplete is never raised.
            Assert.Equal("disk full", copy.LastError);
            Assert.False(completed);
        }

        [Fact]
        public void DownloaderFetchesEachFile()
        {
            using (HttpTestServer server = new HttpTestServer())
            {
                byte[] data = new byte[300000];
                new Random(2).NextBytes(data);
                server.Files["/maps/a.bsp"] = data;
                // The query string is part of the path the server matches.
                server.Files["/maps/b.bsp?v=2"] = Encoding.ASCII.GetBytes("second");
                string a = Path.GetTempFileName(), b = Path.GetTempFileName();
                Downloader downloader = new Downloader();
                downloader.addDownload(new Uri(server.Url("/maps/a.bsp")), a);
                downloader.addDownload(new Uri(server.Url("/maps/b.bsp?v=2")), b);
                // DownloadComplete fires once per finished file, so the count starts at two.
                CountdownEvent done = new CountdownEvent(2);
                downloader.DownloadComplete += (s, d) => done.Signal();
                downloader.start();
                Assert.True(done.Wait(20000));
                Assert.Equal(data, File.ReadAllBytes(a));
                Assert.Equal("second", File.ReadAllText(b));
                // TotalProgress is an int percentage and reads 100 once both files are in.
                Assert.Equal(100, downloader.TotalProgress);
            }
        }

        /// <summary>
        /// A reply without a size, an error page and a lower-case length header, in that order.
        /// </summary>
        static HttpTestServer ServerOfOddReplies()
        {
            HttpTestServer server = new HttpTestServer();
            server.Replies["/nosize"] = "HTTP/1.0 200 OK\r\n\r\nbody";
            server.Replies["/missing"] = "HTTP/1.0 404 Not Found\r\nContent-Length: 9\r\n\r\nnot found";
            server.Replies["/lower?v=1"] = "HTTP/1.0 200 OK\r\ncontent-length: 4\r\n\r\nmaps";
            return server;
        }

        [Fact]
        public void DownloaderReportsEachFailedReplyOnceAndGoesOn()
        {
            using (HttpTestServer server = ServerOfOddReplies())
            {
                string last = Path.GetTempFileName();
                Downloader downloader = new Downloader();
                downloader.addDownload(new Uri(server.Url("/nosize")), Path.GetTempFileName());
                downloader.addDownload(new Uri(server.Url("/missing")), Path.GetTempFileName());
                // Only this last download succeeds, so the first DownloadComplete already means
                // all three were tried.
                downloader.addDownload(new Uri(server.Url("/lower?v=1")), last);
                int errors = 0;
                ManualResetEvent done = new ManualResetEvent(false);
                // Events may come from another thread, hence Interlocked.
                downloader.DownloadError += (s, d) => Interlocked.Increment(ref errors);
                downloader.DownloadComplete += (s, d) => done.Set();
                downloader.start();
                Assert.True(done.WaitOne(20000));
                Assert.Equal("maps", File.ReadAllText(last));
                // There are two errors, the reply without a size and the 404, each reported once.
                // The lower-case length header is accepted.
                Assert.Equal(2, errors);
                // DownloadedFiles counts failed files too: three tried, three counted.
                Assert.Equal(3u, downloader.DownloadedFiles);
            }
        }

        [Fact]
        public void DownloaderStopsItsWorkerOnDispose()
        {
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            // This listener accepts a connection but never answers, so the download keeps waiting.
            silent.Start();
            Downloader downloader = new Downloader();
            downloader.addDownload(new Uri("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/a.bsp"), Path.GetTempFileName());
            downloader.start();
            using (TcpClient client = silent.AcceptTcpClient())
            {
                downloader.Dispose();
                // The stopped worker closes its connection, which ends the request's stream.
                NetworkStream stream = client.GetStream();
                // If the connection stayed open, Read would time out after ten seconds and throw,
                // failing the test instead of hanging it.
                stream.ReadTimeout = 10000;
                while (stream.Read(new byte[4096], 0, 4096) > 0) { }
            }
            silent.Stop();
        }

        [Fact]
        public void MultiDownloaderReportsEachFailedDownloadOnceAndGoesOn()
        {
            using (HttpTestServer server = ServerOfOddReplies())
            {
                TcpListener closed = new TcpListener(IPAddress.Loopback, 0);
                closed.Start();
                // Started and stopped at once, so its port is free and a connection to it is
                // refused.
                closed.Stop();
                string last = Path.GetTempFileName();
                MultiDownloader downloader = new MultiDownloader();
                downloader.addDownload(new Uri("http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port + "/refused"), Path.GetTempFileName());
                downloader.addDownload(new Uri(server.Url("/nosize")), Path.GetTempFileName());
                downloader.addDownload(new Uri(server.Url("/missing")), Path.GetTempFileName());
                downloader.addDownload(new Uri(server.Url("/lower?v=1")), last);
                int errors = 0, retries = 0;
                ManualResetEvent done = new ManualResetEvent(false);
                downloader.DownloadError += (s, d) => Interlocked.Increment(ref errors);
                downloader.DownloadRetry += (s, d) => Interlocked.Increment(ref retries);
                downloader.DownloadComplete += (s, d) => done.Set();
                downloader.start();
                Assert.True(done.WaitOne(20000));
                Assert.Equal("maps", File.ReadAllText(last));
                // There are three errors: refused, no size and 404. None of them is retried.
                Assert.Equal(3, errors);
                Assert.Equal(0, retries);
                // All four are counted, including the three failures.
                Assert.Equal(4u, downloader.DownloadedFiles);
            }
        }

        [Fact]
        public void DownloadWindowAbortsOnItsAbortButton()
        {
            TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
            silent.Start();
            Downloader downloader = new Downloader();
            // The silent listener keeps this download from ever finishing, so only the abort can
            // end the dialog.
            downloader.addDownload(new Uri("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/setup.exe"), Path.GetTempFileName());
            DownloadWindow window = new DownloadWindow(downloader);
            UI.When(form => form is DownloadWindow, shown => UI.Click(shown, "AbortButton"));
            using (UI.Deadline(30))
                Assert.Equal(DialogResult.Abort, window.ShowDialog());
            silent.Stop();
        }

        [Fact]
        public void MultiDownloaderFetchesFilesSideBySide()
        {
            using (HttpTestServer server = new HttpTestServer())
            {
                server.Files["/a.bsp"] = Encoding.ASCII.GetBytes("first map");
                server.Files["/b.bsp"] = Encoding.ASCII.GetBytes("second map");
                string a = Path.GetTempFileName(), b = Path.GetTempFileName();
                MultiDownloader downloader = new MultiDownloader();
                // With two slots, both files can download at the same time.
                downloader.MaxConcurentDownloads = 2;
                downloader.addDownload(new Uri(server.Url("/a.bsp")), a);
                downloader.addDownload(new Uri(server.Url("/b.bsp")), b);
                CountdownEvent done = new CountdownEvent(2);
                downloader.DownloadComplete += (s, d) => done.Signal();
                downloader.start();
                Assert.True(done.Wait(20000));
                Assert.Equal("first map", File.ReadAllText(a));
                Assert.Equal("second map", File.ReadAllText(b));
                // 19 bytes: 9 for "first map" plus 10 for "second map".
                Assert.Equal(19UL, downloader.TotalBytesDownloaded);
                Assert.Equal(100, downloader.TotalProgress);
            }
        }

        [Fact]
        public void SmartListViewSortsByTheClickedColumn()
        {
            SmartListView view = new SmartListView();
            view.CreateControl();
            view.Columns.Add("Map");
            view.Columns.Add("Size");
            view.BeginUpdate();
            foreach (string[] row in new[] { new[] { "b", "2" }, new[] { "c", "1" }, new[] { "a", "3" } })
                view.Items.Add(new ListViewItem(row));
            view.EndUpdate();

            // The handler is called directly. A first click on a column sorts it ascending.
            view.SmartListView_ColumnClick(view, new ColumnClickEventArgs(0));
            Assert.Equal(SortOrder.Ascending, view.Order);
            Assert.Equal("a b c", Texts(view, 0));
            // A second click on the same column flips it to descending.
            view.SmartListView_ColumnClick(view, new ColumnClickEventArgs(0));
            Assert.Equal("c b a", Texts(view, 0));
            // Clicking a different column starts again at ascending and sorts by that column's
            // text.
            view.SmartListView_ColumnClick(view, new ColumnClickEventArgs(1));
            Assert.Equal(SortOrder.Ascending, view.Order);
            Assert.Equal("1 2 3", Texts(view, 1));

            // Items added one at a time, without BeginUpdate and EndUpdate, must sort the same
            // way.
            SmartListView unbatched = new SmartListView();
            unbatched.CreateControl();
            unbatched.Columns.Add("Map");
            foreach (string map in new[] { "b", "c", "a" })
                unbatched.Items.Add(map);
            unbatched.SmartListView_ColumnClick(unbatched, new ColumnClickEventArgs(0));
            Assert.Equal("a b c", Texts(unbatched, 0));
        }

        static string Texts(ListView view, int column)
        {
            // Reads each item's text in the given column, in current display order, and joins them
            // with spaces.
            string[] texts = new string[view.Items.Count];
            for (int i = 0; i < texts.Length; i++)
                texts[i] = view.Items[i].SubItems[column].Text;
            return string.Join(" ", texts);
        }
    }
}
