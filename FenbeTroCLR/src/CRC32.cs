using System;
using System.IO;

namespace FenbeTro.CLR {
    /// <summary>
    /// The standard CRC-32 (the one zip uses) of a file, to compare with the map server's value.
    /// </summary>
    public class CRC32 {

        public static ulong calculate(string path) {
            ICSharpCode.SharpZipLib.Checksum.Crc32 crc = new ICSharpCode.SharpZipLib.Checksum.Crc32();
            byte[] buffer = new byte[1024 * 1024];
            using (FileStream fs = File.OpenRead(path)) {
                int count;
                while ((count = fs.Read(buffer, 0, buffer.Length)) > 0) {
                    crc.Update(new ArraySegment<byte>(buffer, 0, count));
                }
            }
            return (ulong)crc.Value;
        }
    }
}
