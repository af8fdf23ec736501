/*
 * Converts between byte arrays and lowercase hex text, reporting failures in a message box instead
 * of throwing, and builds a Triple DES provider with a fixed key.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using System.Windows.Forms;

namespace FenbeTro.CLR
{
		/// <summary>
	/// A class with simple helpers for hex encoding and encryption.
	/// </summary>
	public class SimpleCrypt : IDisposable
    {
        public SimpleCrypt()
        {   
        }
        
        public static string ToHex(Byte[] data)
        {
			string s = "";
			try
			{
				// Two lowercase digits per byte, so {0x0A, 0xFF} gives "0aff"; a null array lands
				// in the catch and yields "".
				StringBuilder sb = new StringBuilder(data.Length * 2);
				foreach (Byte b in data)
					sb.AppendFormat("{0:x2}", b);
				s = sb.ToString();
			}
			catch (Exception ex)
			{
				MessageBox.Show("Exception caught in SimpleCrypt::hex\n\n" + ex.Message, "Exception", MessageBoxButtons.OK);
			}
            return s;
        }
        
        public static Byte[] deHex(String hexStr)
        {
            Byte[] arr;
            int len = hexStr.Length;
            arr = new Byte[len/2];
            try
            {
                // An odd length or a non-hex pair ends the loop in the catch, returning the array
                // with the unparsed bytes left as zero.
                for (int i = 0; i < len; i += 2)
                    arr[i/2] = Convert.ToByte(hexStr.Substring(i, 2), 16);
            }
            catch(Exception ex)
            {
                MessageBox.Show("Exception caught in SimpleCrypt::hex\n\n" + ex.Message, "Exception", MessageBoxButtons.OK);
            }
            return arr;
        }

        private static TripleDESCryptoServiceProvider getCrypto()
        {
            Byte[] key = Encoding.ASCII.GetBytes("KEY_PLACEHOLDER_24_BYTES");
            
            TripleDESCryptoServiceProvider crypto = new TripleDESCryptoServiceProvider();
            // Triple DES takes only 16- or 24-byte keys, so this assignment throws if the
            // constant's ASCII length differs; ECB below uses no IV.
            crypto.Key = key;
            crypto.Mode = CipherMode.ECB;
            crypto.Padding = PaddingMode.PKCS7;
            return crypto;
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
