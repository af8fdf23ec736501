/*
 * Runs a one-request-per-connection HTTP/1.0 server on a loopback port the OS picks, and answers
 * from two dictionaries the test fills in. The constructor starts the listener and a background
 * thread running serve. serve accepts one client at a time, reads up to the blank line that ends
 * the headers, and takes the path from the request line. It then writes either the Replies text as
 * given, or a status line, a Content-Length header and the Files body. Dispose stops the listener,
 * so the blocked accept throws and the catch ends the loop.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// Serves fixed files over HTTP/1.0 on 127.0.0.1 with Content-Length; unknown paths get 404.
    /// A path in Replies gets that text as the whole reply instead.
    /// </summary>
    public sealed class HttpTestServer : IDisposable
    {
        /// <summary>
        /// Port 0 lets the OS choose a free port, and Port reads the chosen one back after Start.
        /// </summary>
        readonly TcpListener m_listener = new TcpListener(IPAddress.Loopback, 0);
        public readonly Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public readonly Dictionary<string, string> Replies = new Dictionary<string, string>();

        public HttpTestServer()
        {
            m_listener.Start();
            new Thread(serve) { IsBackground = true }.Start();
        }

        public int Port { get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; } }

        public string Url(string path) { return "http://127.0.0.1:" + Port + path; }

        void serve()
        {
            try
            {
                while (true)
                {
                    using (TcpClient client = m_listener.AcceptTcpClient())
                    using (NetworkStream stream = client.GetStream())
                    {
                        string request = "";
                        byte[] buffer = new byte[4096];
                        // The loop reads until the header terminator arrives or the client closes;
                        // a zero-byte read breaks out with whatever has arrived.
                        while (!request.Contains("\r\n\r\n"))
                        {
                            int count = stream.Read(buffer, 0, buffer.Length);
                            if (count == 0) break;
                            request += Encoding.ASCII.GetString(buffer, 0, count);
                        }
                        // For "GET /a.bsp HTTP/1.0" this yields "/a.bsp". A request with no space
                        // makes the index throw, and the outer catch then ends the whole accept
                        // loop.
                        string path = request.Split(' ')[1];
                        string reply;
                        if (Replies.TryGetValue(path, out reply))
                        {
                            byte[] raw = Encoding.ASCII.GetBytes(reply);
                            stream.Write(raw, 0, raw.Length);
                            // The text goes out with no status line or length added, so it must
                            // carry its own. continue still leaves both using blocks, which closes
                            // the connection.
                            continue;
                        }
                        byte[] body;
                        string status = Files.TryGetValue(path, out body) ? "200 OK" : "404 Not Found";
                        body = body ?? new byte[0];
                        byte[] head = Encoding.ASCII.GetBytes("HTTP/1.0 " + status + "\r\nContent-Length: " + body.Length + "\r\n\r\n");
                        stream.Write(head, 0, head.Length);
                        stream.Write(body, 0, body.Length);
                    }
                }
            }
            catch (Exception) { }
        }

        public void Dispose() { m_listener.Stop(); }
    }
}
