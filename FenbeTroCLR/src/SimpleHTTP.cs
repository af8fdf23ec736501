/*
 * Downloads one resource over HTTP into a caller-supplied stream, using the address, port and
 * optional credentials held in its properties. downloadFile copies the whole body before returning
 * and lets errors propagate to the caller. asyncDownloadFile only obtains the response and hands
 * its stream to an AsyncStreamCopy, showing a message box and returning null on failure.
 */
using System;
using System.IO;
using System.Net;
using System.Windows.Forms;

namespace FenbeTro.CLR
{
	/// <summary>
	/// A class that downloads files over HTTP.
	/// </summary>
	public class SimpleHTTP : IDisposable
    {
        private string m_username;
        private string m_password;
        private string m_address;
        private int m_port;
        
        public SimpleHTTP()
        {
            // An empty username means requests are sent without credentials; 80 is the HTTP
            // default port.
            m_username = m_password = m_address = "";
			m_port = 80;
         }

        public string Username
        {
            get { return m_username; }
            set { m_username = value; }
        }
        public string Password
        {
            get { return m_password; }
            set { m_password = value; }
        }
        public string Address
        {
            get { return m_address; }
            set { m_address = value; }
        }
        public int Port
        {
            get { return m_port; }
            set { m_port = value; }
        }

		/// <summary>
		/// A failed request or copy throws to the caller; the response is closed either way.
		/// </summary>
		public void downloadFile(string remoteFolder, string remoteFile, Stream stream)
        {
            WebResponse response = null;
            try
            {
                // This is a process-wide ServicePointManager setting, changed on every call and
                // affecting all later requests in the process.
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;

                HttpWebRequest req;
                Stream resStream;


                // The parts are joined without separators, so remoteFolder must start and end with
                // '/': folder "/data/" and file "x.bin" give the path "/data/x.bin".
                req = (HttpWebRequest)WebRequest.Create(new Uri("http://" + m_address + ":" + m_port.ToString() + remoteFolder + remoteFile));
                req.UserAgent = "Other";
                
                // The timeout is in milliseconds and covers GetResponse, not reading the body,
                // which ReadWriteTimeout governs.
                req.Timeout=1000;
                req.Credentials = (m_username != null && m_username != "") ? new NetworkCredential(m_username, m_password) : null;
                				
				response = req.GetResponse();
				resStream = response.GetResponseStream();
				// The caller's stream is flushed but left open; closing it stays with the caller.
				resStream.CopyTo(stream);
				resStream.Close();
                stream.Flush();
            }
            finally
            {
                if (response != null) response.Close();
            }
        }

		public AsyncStreamCopy asyncDownloadFile(string remoteFolder, string remoteFile, Stream stream)
        {
			try
			{
                ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;


				HttpWebRequest req = (HttpWebRequest)WebRequest.Create(new Uri("http://" + m_address + ":" + m_port.ToString() + remoteFolder + remoteFile));
				req.UserAgent = "Other";
				req.Timeout=1000;
				req.Credentials = (m_username != null && m_username != "") ? new NetworkCredential(m_username, m_password) : null;
				
				WebResponse response = req.GetResponse();
				// Only the headers have been received at this point; the body is read through the
				// response stream passed to the copy object.
				AsyncStreamCopy asc = new AsyncStreamCopy(response.GetResponseStream(), stream, (ulong)response.ContentLength);
				asc.CloseFromStreamOnComplete = true;
				
				return asc;
			}
			catch(Exception ex)
			{
				MessageBox.Show("Caught an exception in SimpleHTTP::asyncDownloadFile\n\n"+ex.Message, "Exception", MessageBoxButtons.OK);
			}
            // Reached only after a failure, so callers must check for null.
            return null;
        }
		
		protected virtual void Dispose(bool disposing)
		{
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
