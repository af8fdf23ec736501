/*
 * Catalogues map files found on disk. ManagedMaps.load scans a folder for *.bsp files and builds
 * one ManagedMap per file from its file-system details. It keys each map by name and adds its byte
 * length to a running total. Each ManagedMap keeps a number and its display text side by side, and
 * the Size and CRC32 setters refresh the text. The checksum starts at zero and is filled only when
 * recalculateCRC reads the file at Path.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Collections.Generic;

using FenbeTro.CLR;

namespace Oblara.CLR
{
    public class ManagedMap : IDisposable
    {
        private string m_name;
        private string m_path;

        private ulong  m_size;
        private string m_sizeStr;

        private ulong m_time;

        private ulong m_crc;
        private string m_crcStr;

        private RatedMap m_mapRate;

        public ManagedMap(string path)
        {
            FileInfo fInfo = new FileInfo(path);

            // Drops the last four characters, which for a name found by the *.bsp pattern is the
            // extension: "de_dust2.bsp" becomes "de_dust2". A name shorter than four characters
            // throws ArgumentOutOfRangeException.
            m_name = fInfo.Name.Substring(0, fInfo.Name.Length - 4);
            m_path = fInfo.FullName;

            UInt64 size = (UInt64)fInfo.Length;
            m_size = size;
            m_sizeStr = StrUtil.sizeToText(size, StrUtil.ByteSize.KByte);

            DateTime lastModified = fInfo.LastWriteTime;
            // Stored as a Windows file time: the local write time is converted to UTC and counted
            // in 100-nanosecond ticks since 1601.
            m_time = (ulong)lastModified.ToFileTime();

            // Going through the property also fills the hex text, so CRC32Str reads "00000000"
            // rather than null until recalculateCRC runs.
            CRC32 = 0; // calculate later
        }

        public ManagedMap()
        {
            m_name = "";
            m_path = "";
            m_size = 0;
            // Formats zero the same way Size does, so SizeStr is never null even for an empty map.
            m_sizeStr = StrUtil.sizeToText(0, StrUtil.ByteSize.KByte);
            m_time = 0;
            CRC32 = 0;
        }

        /// <summary>
        /// Reads the file at Path, so Path must still name an existing file; the result replaces
        /// both the number and its text.
        /// </summary>
        public void recalculateCRC()
        {
            CRC32 = FenbeTro.CLR.CRC32.calculate(m_path);
        }

        public string Name
        {
            get
            {
                return m_name;
            }
            set
            {
                m_name = value;
            }
        }

        public string Path
        {
            get
            {
                return m_path;
            }
            set
            {
                m_path = value;
            }
        }

        public ulong Size
        {
            get
            {
                return m_size;
            }
            set
            {
                m_size = value;

                // Keeps SizeStr in step with the number; writing the field directly would leave
                // stale text behind.
                m_sizeStr = StrUtil.sizeToText(value, StrUtil.ByteSize.KByte);
            }
        }

        public string SizeStr
        {
            get
            {
                return m_sizeStr;
            }
        }

        public ulong Time
        {
            get
            {
                return m_time;
            }
            set
            {
                m_time = value;
            }
        }

        public ulong CRC32
        {
            get
            {
                return m_crc;
            }
            set
            {
                m_crc = value;

                // Eight upper-case hex digits, zero-padded: 0x1A2B becomes "00001A2B".
                m_crcStr = value.ToString("X8");
            }
        }

        public string CRC32Str
        {
            get
            {
                return m_crcStr;
            }
        }

        public RatedMap MapRate
        {
            get
            {
                return m_mapRate;
            }
            set
            {
                m_mapRate = value;
            }
        }

        #region dispose

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion
    }

    public class ManagedMaps : IDisposable
    {
        /// <summary>
        /// Map name to map, using the default case-sensitive string comparison.
        /// </summary>
        private Dictionary<string,ManagedMap> m_maps;

        /// <summary>
        /// Sum of the sizes of every file load has read, across all calls.
        /// </summary>
        private ulong m_size;

        public ManagedMaps()
        {
            m_maps = new Dictionary<string,ManagedMap>();
            m_size = 0;
        }

        /// <summary>
        /// Adds each *.bsp file of the folder, keyed by map name, and its size to the total.
        /// </summary>
        public void load(string folder)
        {
            foreach (string path in Directory.GetFiles(folder, "*.bsp"))
            {
                ManagedMap map = new ManagedMap(path);
                // Calling load again, even on the same folder, replaces entries of the same name
                // yet adds their sizes again, so TotalSize then exceeds the sum over Maps.
                m_maps[map.Name] = map;
                m_size += map.Size;
            }
        }

        /// <summary>
        /// Returns the live dictionary; changes made through it do not adjust TotalSize.
        /// </summary>
        public Dictionary<string,ManagedMap> Maps
        {
            get
            {
                return m_maps;
            }
        }

        public ulong TotalSize
        {
            get
            {
                return m_size;
            }
        }

        #region dispose

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing)
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
            
        }

        #endregion
    }
}
