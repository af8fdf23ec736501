/*
 * Uploads files or byte arrays to an FTP server, and deletes files from it, through FtpWebRequest.
 * Each call builds its URI by joining the address, port, folder and file name, and sends the
 * stored user name and password. The blocking overloads write the data and then read the server's
 * response, while the async overloads open the request stream and hand the source and that stream
 * to an AsyncStreamCopy. The copier's CopyComplete event is wired to m_asyncUploadComplete, which
 * fetches and closes the FTP response once the copy ends.
 */
#region Using Directives

using System;
using System.Net;
using System.IO;
using System.Windows.Forms;

#endregion


namespace FenbeTro.CLR
{
  public class SimpleFTP : IDisposable
  {
    #region Private members
    string m_username;
    string m_password;
    string m_address;
    int m_port;
    #endregion

    #region Class Constructor and Destructor
    public SimpleFTP()
    {
      m_password = m_address = m_username = "";
      // 21 is the standard FTP control port; the user name, password and address start empty.
      m_port = 21;
    }

    #endregion
      
    #region Public Properties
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
      
    #endregion
      
    #region Public functions

    public void uploadFile(string file, string remoteFolder)
    {
      FileInfo fileInfo = new FileInfo(file);
      FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(new Uri(
                "ftp://" + m_address + ":" +
                m_port.ToString() +
                remoteFolder +
                fileInfo.Name));
      request.Credentials = new NetworkCredential(m_username, m_password);
      request.Method = WebRequestMethods.Ftp.UploadFile;
      // Binary mode sends the bytes unchanged; passive mode has the client open the data
      // connection to the server.
      request.UseBinary = true;
      request.UsePassive = true;
      request.KeepAlive = true;

      using (FileStream fs = fileInfo.OpenRead())
      using (Stream requestStream = request.GetRequestStream())
      {
        fs.CopyTo(requestStream);
        requestStream.Flush();
      }
      
      // The upload is completed by reading the response; FtpWebRequest reports a failed transfer
      // here by throwing a WebException.
      FtpWebResponse response = (FtpWebResponse) request.GetResponse();
      response.Close();
    }

    /// <summary>
    /// remoteFolder and remoteFileName are joined directly, as in the file overload.
    /// </summary>
    public void uploadFile(byte[] data, string remoteFolder, string remoteFileName)
    {

      FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(new Uri(
                "ftp://" + m_address + ":" +
                m_port.ToString() + remoteFolder +
                remoteFileName));

      request.Credentials = new NetworkCredential(m_username, m_password);
      request.Method = WebRequestMethods.Ftp.UploadFile;
      request.UseBinary = true;
      request.UsePassive = true;
      request.KeepAlive = false;

      Stream reqStream = request.GetRequestStream();


      reqStream.Write(data, 0, data.Length);

      reqStream.Flush();
      reqStream.Close();

      FtpWebResponse response = (FtpWebResponse) request.GetResponse();
      response.Close();
    }

    /// <summary>
    /// When this returns, the copy has not run yet. The open file and the request stream are both
    /// passed to the returned AsyncStreamCopy.
    /// </summary>
    public AsyncStreamCopy uploadFileAsync(string file, string remoteFolder)
    {
      FileInfo fileInfo = new FileInfo(file);
      FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(new Uri(
                "ftp://" + m_address + ":" +
                m_port.ToString() +
                remoteFolder +
                fileInfo.Name));
      request.Credentials = new NetworkCredential(m_username, m_password);
      request.Method = WebRequestMethods.Ftp.UploadFile;
      request.UseBinary = true;
      request.UsePassive = true;
      request.KeepAlive = true;

      FileStream fs = fileInfo.OpenRead();
      Stream requestStream;
      try
      {
        requestStream = request.GetRequestStream();
      }
      catch (Exception)
      {
        // Closes the file when the server connection fails, so no handle stays open after the
        // exception.
        fs.Close();
        throw;
      }

      AsyncStreamCopy cpy = new AsyncStreamCopy(fs, requestStream,
              (UInt64)fileInfo.Length, request);

      // m_asyncUploadComplete casts the copier's AsyncObject to FtpWebRequest, so the object the
      // copier exposes there must be this request.
      cpy.CopyComplete += m_asyncUploadComplete;
      return cpy;
    }

    public AsyncStreamCopy uploadFileAsync(byte[] data, string remoteFolder,
              string remoteFileName)
    {

      FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(new Uri(
                "ftp://" + m_address + ":" +
                m_port.ToString() + remoteFolder +
                remoteFileName));

      request.Credentials = new NetworkCredential(m_username, m_password);
      request.Method = WebRequestMethods.Ftp.UploadFile;
      request.UseBinary = true;
      request.UsePassive = true;
      request.KeepAlive = false;

      // Wraps the caller's array as the copy source, using its full length.
      MemoryStream memInput = new MemoryStream(data, 0, (int)data.LongLength);
      
      Stream outStream = request.GetRequestStream();
      AsyncStreamCopy cpy = new AsyncStreamCopy(memInput, outStream, (UInt64)data.LongLength,
              request);
      cpy.CopyComplete += m_asyncUploadComplete;

      return cpy;
    }

    public void deleteFile(string folder, string fileName)
    {
      FtpWebRequest request = (FtpWebRequest)FtpWebRequest.Create(new Uri(
                "ftp://" + m_address + ":" + m_port.ToString() +
                folder +
                fileName));
      request.Credentials = new NetworkCredential(m_username, m_password);
      request.Method = WebRequestMethods.Ftp.DeleteFile;
      // The delete happens when the response is read; a failure surfaces there as an exception.
      FtpWebResponse response = (FtpWebResponse) request.GetResponse();
      response.Close();

    }
      
    #endregion

    # region Private functions
    /// <summary>
    /// Runs on whatever thread raises CopyComplete. Errors from fetching the response are shown in
    /// a message box instead of being thrown.
    /// </summary>
    protected void m_asyncUploadComplete(object sender, EventArgs args)
    {
      try
      {
        if (sender != null)
        {
          AsyncStreamCopy cpy = (AsyncStreamCopy)sender;
          if (cpy.AsyncObject != null)
          {
            ((FtpWebRequest)cpy.AsyncObject).GetResponse().Close();
          }
        }
      }
      catch (Exception exception)
      {
        MessageBox.Show("Caught an exception in SimpleFTP::m_asyncUploadComplete\n\n" +
                exception.Message, "SimpleFTP Exception",
                      MessageBoxButtons.OK);
      }
    }
    #endregion


    #region IDisposable Members

    protected virtual void Dispose(bool disposing)
    {
    }

    public void Dispose()
    {
      // call the dispose method with true to tell it that we want it to actually dispose disposable objects
      Dispose(true);
      GC.SuppressFinalize(this);
    }
      
    #endregion
  }
}
