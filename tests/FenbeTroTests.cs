using System;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using FenbeTro.CLR;
using Xunit;

namespace Tests
{
    public class FenbeTroTests
    {
        static string TempFile(string text)
        {
            string path = Path.GetTempFileName();
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void IniFileReadsSectionsAndKeys()
        {
            IniFile ini = new IniFile(TempFile("top=1\n[Maps]\nfolder = C:\\csgo ;comment\nurl=a=b\n"));
            Assert.Equal("1", ini["Global"]["top"]);
            Assert.Equal("C:\\csgo ", ini["Maps"]["folder"]);
            Assert.Equal("a=b", ini["Maps"]["url"]);
        }

        [Fact]
        public void IniFileRejectsAnEmptyKeyAndAMissingFile()
        {
            Exception e = Assert.Throws<Exception>(() => new IniFile(TempFile("[a]\n = 1\n")));
            Assert.Contains("Zero Length Key", e.InnerException.Message);
            Assert.Throws<FileNotFoundException>(() => new IniFile("/nonexistent/x.ini"));
        }

        [Fact]
        public void VdfKeyLoadsNestedKeys()
        {
            VdfKey key = new VdfKey();
            key.load(TempFile("\"root\"\n{\n  \"name\" \"value\"\n  \"sub\" // c\n  {\n    \"x\" \"1\"\n  }\n}\n"));
            Assert.Equal("value", key.Keys["root"]["name"]);
            Assert.Equal("1", key.Keys["root"].Keys["sub"]["x"]);
        }

        [Fact]
        public void StrUtilWritesSizesAndTimes()
        {
            Assert.Equal("1 KB", StrUtil.sizeToText(1536));
            Assert.Equal("1024 KB", StrUtil.sizeToText(1048576));
            Assert.Equal("0 KB", StrUtil.sizeToText(0, StrUtil.ByteSize.KByte));
            Assert.Equal("1 hours and 0 minutes and 5 seconds", StrUtil.etaToText(3605));
            Assert.Equal("", StrUtil.etaToText(86401));
            Assert.Equal("1 minutes and 5 seconds", StrUtil.timeToText(TimeSpan.FromSeconds(65)));
            Assert.Equal("2 days and 1 hours and 2 minutes and 5 seconds", StrUtil.timeToText(new TimeSpan(2, 1, 2, 5)));
        }

        [Fact]
        public void LogAppendsTimestampedLines()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".log");
            Log log = new Log(path);
            log.write("first");
            log.writeEmptyLine();
            log.write("second");
            string[] lines = File.ReadAllLines(path);
            Assert.Equal(3, lines.Length);
            Assert.EndsWith(" > first", lines[0]);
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
                Assert.Same(error, Assert.Throws<InvalidOperationException>(() => ErrorHandler.handleError("a.cpp", 7, "A::b()", error)));

                string log = Application.UserAppDataPath + @"\Exceptions.log";
                File.Delete(log);
                ErrorHandler.setErrorHandling(ErrorHandler.ErrorHandlingType.Silence, true);
                ErrorHandler.handleError("a.cpp", 7, "A::b()", error);
                Assert.EndsWith("Exception in file a.cpp:7 ==> A::b() ==> broken", File.ReadAllText(log).TrimEnd());
            }
            finally
            {
                ErrorHandler.setErrorHandling(ErrorHandler.ErrorHandlingType.DisplayMessage, false);
            }
        }

        [Fact]
        public void SimpleCryptHexRoundTrips()
        {
            Assert.Equal("0aff10", SimpleCrypt.ToHex(new byte[] { 0x0A, 0xFF, 0x10 }));
            Assert.Equal(new byte[] { 0x0A, 0xFF, 0x10 }, SimpleCrypt.deHex("0AfF10"));
        }

        [Fact]
        public void CRC32IsTheZipChecksumOfTheFile()
        {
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
                http.downloadFile("/folder/", "file.txt", stream);
                Assert.Equal("hello map", Encoding.ASCII.GetString(stream.ToArray()));
            }
        }

        [Fact]
        public void AsyncStreamCopyCopiesAndCompletes()
        {
            byte[] data = new byte[10000];
            new Random(1).NextBytes(data);
            MemoryStream to = new MemoryStream();
            AsyncStreamCopy copy = new AsyncStreamCopy(new MemoryStream(data), to, (ulong)data.Length);
            ManualResetEvent done = new ManualResetEvent(false);
            copy.CopyComplete += (s, e) => done.Set();
            copy.start();
            Assert.True(done.WaitOne(10000));
            Assert.Equal(data, to.ToArray());
            Assert.Equal(100u, copy.Progress);
            Assert.True(copy.Done);
        }

        [Fact]
        public void DownloaderFetchesEachFile()
        {
            using (HttpTestServer server = new HttpTestServer())
            {
                byte[] data = new byte[300000];
                new Random(2).NextBytes(data);
                server.Files["/maps/a.bsp"] = data;
                server.Files["/maps/b.bsp"] = Encoding.ASCII.GetBytes("second");
                string a = Path.GetTempFileName(), b = Path.GetTempFileName();
                Downloader downloader = new Downloader();
                downloader.addDownload(new Uri(server.Url("/maps/a.bsp")), a);
                downloader.addDownload(new Uri(server.Url("/maps/b.bsp")), b);
                CountdownEvent done = new CountdownEvent(2);
                downloader.DownloadComplete += (s, d) => done.Signal();
                downloader.start();
                Assert.True(done.Wait(20000));
                Assert.Equal(data, File.ReadAllBytes(a));
                Assert.Equal("second", File.ReadAllText(b));
                Assert.Equal(100, downloader.TotalProgress);
            }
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
                downloader.MaxConcurentDownloads = 2;
                downloader.addDownload(new Uri(server.Url("/a.bsp")), a);
                downloader.addDownload(new Uri(server.Url("/b.bsp")), b);
                CountdownEvent done = new CountdownEvent(2);
                downloader.DownloadComplete += (s, d) => done.Signal();
                downloader.start();
                Assert.True(done.Wait(20000));
                Assert.Equal("first map", File.ReadAllText(a));
                Assert.Equal("second map", File.ReadAllText(b));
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

            view.SmartListView_ColumnClick(view, new ColumnClickEventArgs(0));
            Assert.Equal(SortOrder.Ascending, view.Order);
            Assert.Equal("a b c", Texts(view, 0));
            view.SmartListView_ColumnClick(view, new ColumnClickEventArgs(0));
            Assert.Equal("c b a", Texts(view, 0));
            view.SmartListView_ColumnClick(view, new ColumnClickEventArgs(1));
            Assert.Equal(SortOrder.Ascending, view.Order);
            Assert.Equal("1 2 3", Texts(view, 1));
        }

        static string Texts(ListView view, int column)
        {
            string[] texts = new string[view.Items.Count];
            for (int i = 0; i < texts.Length; i++)
                texts[i] = view.Items[i].SubItems[column].Text;
            return string.Join(" ", texts);
        }
    }
}
