/*
 * Provides Triple-DES encryption of text and files with Base64 output, Base64 export of a
 * certificate, and uppercase hex digests. All four cipher methods go through Transform3DES, which
 * takes the MD5 of the key text as the key and runs ECB with PKCS7. Encrypt results are Base64
 * strings, and decrypt inputs must be Base64. Each hash method passes a new algorithm instance to
 * HashHex, which disposes it. No state is kept between calls.
 */
using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace AlvorioCaDotNet
{
    /// <summary>
    /// CallaLor.ComFunction-un çağırdığı 3DES, sertifikat və hash funksiyaları
    /// </summary>
    public class ComFunction
    {
        public String EncryptFile_3DES(String strFilePath, String strKey)
        {
            // The whole file is read into memory. The ciphertext comes back as Base64 text rather
            // than being written out, so for DecryptFile_3DES it must be stored as the file's
            // text.
            return Convert.ToBase64String(Transform3DES(File.ReadAllBytes(strFilePath), strKey, true));
        }

        public bool DecryptFile_3DES(String strFilePath, String strDestFilePath, String strKey)
        {
            byte[] data;
            try
            {
                // Any failure here, such as a missing file, bad Base64 or a padding error from a
                // wrong key, is caught and reported as false.
                data = Transform3DES(Convert.FromBase64String(File.ReadAllText(strFilePath)), strKey, false);
            }
            catch (Exception)
            {
                return false;
            }

            // The write is outside the try, so the destination is touched only after decryption
            // succeeds. A write error here propagates instead of returning false.
            File.WriteAllBytes(strDestFilePath, data);
            return true;
        }

        public static String Encrypt3DES(String SourceData, String strKey)
        {
            // The text is UTF-8 encoded first. For example, 13 bytes pad to 16 and give 24 Base64
            // characters.
            return Convert.ToBase64String(Transform3DES(Encoding.UTF8.GetBytes(SourceData), strKey, true));
        }

        public static String Decrypt3DES(String SourceData, String strKey)
        {
            // A wrong key or bad Base64 throws here, because nothing is caught, unlike
            // DecryptFile_3DES.
            return Encoding.UTF8.GetString(Transform3DES(Convert.FromBase64String(SourceData), strKey, false));
        }

        /// <summary>
        /// DER və ya PEM sertifikat faylının DER baytlarını Base64 ilə qaytarır
        /// </summary>
        public static String GetCertContent(String strCertPath)
        {
            using (X509Certificate2 cert = new X509Certificate2(strCertPath))
            {
                return Convert.ToBase64String(cert.RawData);
            }
        }

        public static String HashFile(String strFileName)
        {
            return HashHex(new MD5CryptoServiceProvider(), File.ReadAllBytes(strFileName));
        }

        public static String HashString(String inputString)
        {
            return HashHex(new MD5CryptoServiceProvider(), Encoding.UTF8.GetBytes(inputString));
        }

        public static String HashStringNew(String str)
        {
            // SHA-256 gives 32 bytes, so 64 hex characters, which matches HashHex's initial
            // builder capacity. MD5 gives 32 characters and SHA-1 gives 40.
            return HashHex(new SHA256CryptoServiceProvider(), Encoding.UTF8.GetBytes(str));
        }

        public static String GetSHA1Hash(String pathName)
        {
            return HashHex(new SHA1CryptoServiceProvider(), File.ReadAllBytes(pathName));
        }

        /// <summary>
        /// Açar mətnin MD5-i (16 bayt), ECB, PKCS7
        /// </summary>
        private static byte[] Transform3DES(byte[] data, String strKey, bool encrypt)
        {
            using (MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider())
            using (TripleDESCryptoServiceProvider des = new TripleDESCryptoServiceProvider())
            {
                // MD5 yields 16 bytes, so this is two-key Triple-DES. The same key text always
                // yields the same key.
                des.Key = md5.ComputeHash(Encoding.UTF8.GetBytes(strKey));
                // ECB uses no IV, so the same data and key always produce the same ciphertext.
                des.Mode = CipherMode.ECB;
                // PKCS7 always adds 1 to 8 bytes, so an 8-byte input encrypts to 16. On decrypt,
                // malformed padding throws.
                des.Padding = PaddingMode.PKCS7;

                using (ICryptoTransform transform = encrypt ? des.CreateEncryptor() : des.CreateDecryptor())
                {
                    return transform.TransformFinalBlock(data, 0, data.Length);
                }
            }
        }

        private static String HashHex(HashAlgorithm algorithm, byte[] data)
        {
            // The algorithm passed in is disposed here, so callers must not reuse it.
            using (algorithm)
            {
                StringBuilder sb = new StringBuilder(64);
                foreach (byte b in algorithm.ComputeHash(data))
                {
                    // X2 writes two uppercase hex digits per byte, keeping the leading zero, so
                    // 0x0A becomes "0A".
                    sb.Append(b.ToString("X2"));
                }

                return sb.ToString();
            }
        }
    }
}
