/*
 * Runs its steps top to bottom in one temporary folder, each writing something and printing what
 * is read back. The FTP upload must come before the HTTP download that reads the same file, and
 * the delete must come after it. The async copy then works on the downloaded bytes.
 */
using System;
using System.IO;
using System.Text;
using System.Threading;
using FenbeTro.CLR;

// Runs the FenbeTroCLR jobs MapManager does not reach: ini and vdf files, text helpers, the log,
// error handling, hex, HTTP and FTP (against the stand-ins of stubs/start) and an async copy.
static class Program
{
    static void Main()
    {
        string dir = Path.Combine(Path.GetTempPath(), "fenbetro-example");
        Directory.CreateDirectory(dir);

        string ini = Path.Combine(dir, "settings.ini");
        // Prints "/games/csgo " with its trailing space, because the value ends at the ';'
        // comment, as the IniFile test shows.
        File.WriteAllText(ini, "[Game]\nfolder = /games/csgo ; where the maps go\n");
        Console.WriteLine("ini folder: " + new IniFile(ini)["Game"]["folder"]);

        string vdf = Path.Combine(dir, "libraryfolders.vdf");
        File.WriteAllText(vdf, "\"libraryfolders\"\n{\n  \"1\" \"/games\"\n}\n");
        VdfKey key = new VdfKey();
        key.load(vdf);
        Console.WriteLine("vdf library 1: " + key.Keys["libraryfolders"]["1"]);

        // Following the tests' pattern, this prints 4882 KB, then 1 hours and 2 minutes and 5
        // seconds, then 1 days and 2 hours and 3 minutes and 4 seconds.
        Console.WriteLine(StrUtil.sizeToText(5000000) + ", " + StrUtil.etaToText(3725) + ", " + StrUtil.timeToText(new TimeSpan(1, 2, 3, 4)));

        Log log = new Log(Path.Combine(dir, "example.log"));
        log.write("example ran");
        // In Silence mode handleError neither throws nor shows a message, so Main carries on.
        ErrorHandler.setErrorHandling(ErrorHandler.ErrorHandlingType.Silence, false);
        ErrorHandler.handleError("Program.cs", 1, "Program::Main()", new Exception("silenced"));
        Console.WriteLine("log: " + File.ReadAllLines(log.File)[0]);

        // ToHex writes lower case, so this prints 6d6170 -> map.
        string hex = SimpleCrypt.ToHex(Encoding.ASCII.GetBytes("map"));
        Console.WriteLine("hex: " + hex + " -> " + Encoding.ASCII.GetString(SimpleCrypt.deHex(hex)));

        SimpleFTP ftp = new SimpleFTP();
        ftp.Address = "ftp.mapoverviews.example";
        ftp.Username = "overviews-user";
        ftp.Password = "<FTP_PASSWORD>";
        ftp.uploadFile(Encoding.ASCII.GetBytes("uploaded by the example"), "/oblara/overviews/", "example.txt");

        SimpleHTTP http = new SimpleHTTP();
        http.Address = "www.mapoverviews.example";
        MemoryStream downloaded = new MemoryStream();
        http.downloadFile("/oblara/overviews/", "example.txt", downloaded);
        Console.WriteLine("http: " + Encoding.ASCII.GetString(downloaded.ToArray()));
        ftp.deleteFile("/oblara/overviews/", "example.txt");

        MemoryStream copy = new MemoryStream();
        AsyncStreamCopy asc = new AsyncStreamCopy(new MemoryStream(downloaded.ToArray()), copy, (ulong)downloaded.Length);
        ManualResetEvent done = new ManualResetEvent(false);
        // The handler is attached before start so the completion can't be missed. The wait's
        // result is ignored, so after ten seconds the line prints whatever was copied so far.
        asc.CopyComplete += (s, e) => done.Set();
        asc.start();
        done.WaitOne(10000);
        Console.WriteLine("async copy: " + asc.Copied + " bytes, " + asc.Progress + "%");
    }
}
