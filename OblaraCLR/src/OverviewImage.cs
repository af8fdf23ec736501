/*
 * Loads, stores and publishes map overview pictures. getOverview looks up a map's row in
 * map_overviews, fills an OverviewImage from it, and downloads the picture over HTTP from one of
 * two hosts depending on the Custom flag. A map with no row gets a new object whose row is written
 * at once. Setting Image marks the overview custom; save then writes the row and uploads the JPEG
 * over FTP to the folder that deleteCustom removes it from. Every network and database call is
 * wrapped so failures are swallowed, leaving a null image or a partly finished save rather than an
 * exception.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using System.IO;
using FenbeTro.CLR;

namespace Oblara.CLR
{
    public partial class OverviewImage : IDisposable
    {
        private string m_name;
        private string m_filename;
        private Image  m_image;
        /// <summary>
        /// True when the picture lives on the community host rather than the public map-image host;
        /// it picks the URL, the download source, and whether save uploads.
        /// </summary>
        private bool m_custom;

        public OverviewImage(SQLRow row)
        {
            m_name = "";
            m_filename = "";
            m_image = null;
            m_custom = false;

            // Columns are matched by exact name; unknown ones are ignored and missing ones keep
            // the defaults above. Filename comes from the row as stored, not derived from Name.
            foreach (KeyValuePair<string, SQLVar> pair in row)
            {
                if (pair.Key == "Name")
                {
                    m_name = pair.Value.StrValue;
                }
                else if (pair.Key == "Filename")
                {
                    m_filename = pair.Value.StrValue;
                }
                else if (pair.Key == "Custom")
                {
                    pair.Value.getValue(ref m_custom);
                }
            }
        }

        public OverviewImage()
        {
            m_name = "";
            m_filename = "";
            m_image = null;
            m_custom = false;
        }


        public static OverviewImage getOverview(string name)
        {
            try
            {
                if (name != "" && name != null)
                {
                    // Doubles backslashes and single quotes so the name fits inside the quoted SQL
                    // literal below.
                    string escapedName = name.Replace("\\", "\\\\").Replace("'", "''");

                    // Only the first returned row is used, because the loop returns during its
                    // first pass.
                    foreach (SQLRow row in SQLManager.Instance.execCommand("SELECT * FROM map_overviews WHERE name='" + escapedName + "';"))
                    {
                        OverviewImage res = new OverviewImage(row);

                        if (res.m_custom)
                        {
                            res.m_downloadFileFromVolatile();
                        }
                        else
                        {
                            res.m_downloadFileFromGameTracker();
                        }

                        return res;
                    }

                    // Reached when no row exists. A new object is not custom, so its picture comes
                    // from the public host, and its row is written so the next lookup finds it.
                    OverviewImage noRes = new OverviewImage();

                    noRes.Name = name;

                    if (noRes.m_custom)
                    {
                        noRes.m_downloadFileFromVolatile();
                    }
                    else
                    {
                        noRes.m_downloadFileFromGameTracker();
                    }

                    noRes.m_saveToDB();

                    return noRes;
                }

                // A null or empty name returns null without touching the database.
                return null;
            }
            catch (Exception)
            {
            }

            return null;
        }

        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                if (value == null)
                {
                    m_name = "";
                }
                else
                {
                    m_name = value;
                }

                // The filename follows the name with each "$" turned into "_": "cs_$test" gives
                // "cs__test.jpg".
                m_filename = m_name.Replace("$", "_") + ".jpg";
            }
        }

        public Image Image
        {
            get
            {
                return m_image;
            }
            set
            {
                m_image = value;
                // Assigning any picture, even null, marks the overview custom, so the next save
                // uploads it.
                m_custom = true;
            }
        }

        public string URL
        {
            get
            {
                if (m_custom)
                {
                    return "http://www.mapoverviews.example/oblara/overviews/" + m_filename;
                }
                else
                {
                    return "http://image.www.gametracker.com/images/maps/160x120/csgo/" + m_filename;
                }
            }
        }

        public bool Custom
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]
            get
            {
                return m_custom;
            }
        }

        public void save()
        {
            // Without a name nothing is written or uploaded.
            if (m_name != null && m_name != "")
            {
                try
                {
                    // The row is written before the upload, so if the upload fails the row remains
                    // and the failure is swallowed.
                    m_saveToDB();

                    if (m_custom)
                    {
                        m_uploadFile();
                    }
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Deletes the row keyed by Name and then the file; a failure in the first step skips the
        /// second, and neither step reports an error.
        /// </summary>
        public void deleteCustom()
        {
            try
            {
                #region delete record

                SQLVar key = new SQLVar("Name", m_name);

                SQLManager.Instance.execDeleteCommand("map_overviews", key);

                #endregion

                #region delete file

                m_overviewFTP().deleteFile("/oblara/overviews/", m_filename);

                #endregion
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Writes this overview's map_overviews row.
        /// </summary>
        protected void m_saveToDB()
        {
            SQLVar custom = new SQLVar("Custom");
            custom.setValue(m_custom);

            List<SQLVar> toSet = new List<SQLVar>();
            toSet.Add(new SQLVar("Filename", m_filename));
            toSet.Add(custom);

            // Inserts or updates the row keyed on Name, setting Filename and Custom.
            SQLManager.Instance.execInsertOrUpdateCommand("map_overviews", new SQLVar("Name", m_name), toSet);
        }

        /// <summary>
        /// Uploads the image as a JPEG to where deleteCustom deletes it.
        /// </summary>
        protected void m_uploadFile()
        {
            // Re-encoded as JPEG in memory whatever format the picture came in; with no picture
            // the Save call throws, which save swallows.
            MemoryStream jpeg = new MemoryStream();
            m_image.Save(jpeg, System.Drawing.Imaging.ImageFormat.Jpeg);

            m_overviewFTP().uploadFile(jpeg.ToArray(), "/oblara/overviews/", m_filename);
        }

        /// <summary>
        /// The community host's FTP server, where custom overviews are kept.
        /// </summary>
        private static SimpleFTP m_overviewFTP()
        {
            // A new client is built on each call with the fixed host, port 21 and login.
            SimpleFTP ftp = new SimpleFTP();

            ftp.Address  = "ftp.mapoverviews.example";
            ftp.Port     = 21;
            ftp.Username = "overviews-user";
            ftp.Password = "<FTP_PASSWORD>";

            return ftp;
        }

        /// <summary>
        /// Picks the download source from the Custom flag, the same choice getOverview makes
        /// inline.
        /// </summary>
        protected void m_downloadFile()
        {
            if (m_custom)
            {
                m_downloadFileFromVolatile();
            }
            else
            {
                m_downloadFileFromGameTracker();
            }
        }

        protected void m_downloadFileFromVolatile()
        {
            try
            {
                MemoryStream stream = new MemoryStream();

                SimpleHTTP http = new SimpleHTTP();

                http.Address = "www.mapoverviews.example";
                http.downloadFile("/oblara/overviews/", m_filename, stream);

                // An empty download, such as for a file the host does not have, leaves the
                // overview with no picture.
                if (stream.Length == 0)
                {
                    m_image = null;
                }
                else
                {
                    m_image = Image.FromStream(stream);
                }

                // The image reads from its stream for as long as it lives, so the stream is closed
                // only when no image was made.
                if (m_image == null) stream.Close();
            }
            catch (Exception)
            {
            }
        }

        protected void m_downloadFileFromGameTracker()
        {
            try
            {
                // Same steps as the other download method, differing only in the host and folder.
                MemoryStream stream = new MemoryStream();

                SimpleHTTP http = new SimpleHTTP();

                http.Address = "image.www.gametracker.com";
                http.downloadFile("/images/maps/160x120/csgo/", m_filename, stream);

                if (stream.Length == 0)
                {
                    m_image = null;
                }
                else
                {
                    m_image = Image.FromStream(stream);
                }

                if (m_image == null) stream.Close();
            }
            catch (Exception)
            {
            }
        }

        #region dispose

        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // Releases the picture if one was loaded; the text fields need no cleanup.
            if (disposing && m_image != null) m_image.Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            
        }

        #endregion
    }
}
